/*
 * Carries the target bookmark; the home view model opens the bookmark list when it is null.
 */
using ObviTec.UI.Models;

namespace ObviTec.UI.Messages
{
    public class ConnectToServerMessage
    {
        public BookmarkModel Bookmark { get; set; }
    }
}
