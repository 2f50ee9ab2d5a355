/*
 * Connection failure notice; the home view model clears ServerUrl when it arrives.
 */
using ObviTec.UI.Models;

namespace ObviTec.UI.Messages
{
    public class ConnectToServerErrorMessage
    {
        public BookmarkModel Bookmark { get; set; }

        public string Description { get; set; }
    }
}
