/*
 * Pairs the existing bookmark with its edited replacement.
 */
namespace ObviTec.UI.Models
{
    public class UpdateBookmarkModel
    {
        public BookmarkModel CurrentBookmark { get; set; }
        public BookmarkModel NewBookmark { get; set; }
    }
}
