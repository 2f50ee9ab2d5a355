/*
 * Declares bookmark storage: list all bookmarks, get a default one, create one, delete one, and
 * update one, which takes both the old and the new bookmark.
 */
using System.Collections.Generic;
using ObviTec.UI.Models;
namespace ObviTec
{
    public interface IAppSettings
    {
        IEnumerable<BookmarkModel> GetBookmarks();

        BookmarkModel GetDefaultBookmark();

        void CreateBookmark(BookmarkModel bookmark);

        void UpdateBookmark(BookmarkModel oldBookmark, BookmarkModel newBookmark);

        void DeleteBookmark(BookmarkModel bookmark);
    }
}
