/*
 * Prepares the edit page from a bookmark passed in as Model. Setting Model copies the bookmark's
 * name, URL and LastAccessed into the base class's working Bookmark. It then pairs the original
 * and the working copy in UpdatedBookmark for the save command. The getter returns the working
 * copy, not the original.
 */
namespace ObviTec.UI.ViewModels
{
    using System.Windows.Input;

    using ObviTec.UI.Models;

    public class EditBookmarkPageViewModel : UpdateBookmarkPageViewModelBase
    {
        #region Fields

        private BookmarkModel _currentBookmark;
        private UpdateBookmarkModel _updatedBookmark;

        #endregion

        #region Properties

        public override object Model
        {
            get
            {
                return Bookmark;
            }
            set
            {
                // A value that is not a BookmarkModel leaves the form fields and UpdatedBookmark
                // as they were.
                this._currentBookmark = value as BookmarkModel;
                
                if (this._currentBookmark != null)
                {
                    // Going through these setters also writes into Bookmark and runs validation
                    // again.
                    BookmarkName = this._currentBookmark.Name;
                    BookmarkUrl = this._currentBookmark.Url;

                    // Don't update LastAccessed unless the user select the bookmark.
                    Bookmark.LastAccessed = this._currentBookmark.LastAccessed;

                    UpdatedBookmark = new UpdateBookmarkModel
                    {
                        CurrentBookmark = this._currentBookmark,
                        NewBookmark = Bookmark
                    };
                }
            }
        }

        public UpdateBookmarkModel UpdatedBookmark
        {
            get { return this._updatedBookmark; }
            set { SetProperty(ref this._updatedBookmark, value); }
        }

        #endregion

        #region Constructor

        public EditBookmarkPageViewModel(
            ICommand saveBookmarkCommand)
        {
            UpdateBookmark = saveBookmarkCommand;
        }

        #endregion
    }
}
