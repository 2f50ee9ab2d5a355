/*
 * Plain data holder with a single ShowBackButton flag and no behavior.
 */
namespace ObviTec.Data.Models.ServerList
{
    public class ShowServerListModel
    {
        public bool ShowBackButton { get; set; }
    }
}
