/*
 * Plain data holder with a single Url string and no behavior.
 */
namespace ObviTec.Data.Models.PhotoLibrary
{
    public class PhotoSelectedModel
    {
        public string Url { get; set; }
    }
}
