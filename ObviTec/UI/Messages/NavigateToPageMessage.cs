/*
 * Asks for navigation to the page named by Target, optionally passing a Model.
 */
namespace ObviTec.UI.Messages
{
    public class NavigateToPageMessage
    {
        public string Target { get; set; }
        public bool ShowBackButton { get; set; }
        public object Model { get; set; }
    }
}
