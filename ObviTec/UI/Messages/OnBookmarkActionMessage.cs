/*
 * Pairs a bookmark with a BookmarkActions value for an action on it.
 */
using ObviTec.UI.Commands;
using ObviTec.UI.Models;

namespace ObviTec.UI.Messages
{
    public class OnBookmarkActionMessage
    {
        public BookmarkModel Bookmark { get; set; }
        public BookmarkActions BookmarkAction { get; set; }
    }
}
