/*
 * Shared form state for bookmark editing pages. Each name or URL change writes straight into the
 * working Bookmark created in the constructor, stores the bound value, and then recomputes
 * IsBookmarkValid. The form is valid only when both the name and the URL contain non-whitespace
 * text; the URL's format is not checked here.
 */
namespace ObviTec.UI.ViewModels
{
    using System.Windows.Input;

    using ObviTec.UI.Models;

    public abstract class UpdateBookmarkPageViewModelBase : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// These start empty, so IsBookmarkValid stays false until both fields are filled.
        /// </summary>
        private string _bookmarkName = "";
        private string _bookmarkUrl = "";

        private bool _isBookmarkValid;

        #endregion

        #region Properties

        public ICommand UpdateBookmark { get; protected set; }

        public BookmarkModel Bookmark { get; protected set; }

        public string BookmarkName
        {
            get { return this._bookmarkName; }
            set
            {
                // Bookmark must exist before any set, and the constructor ensures that it does.
                Bookmark.Name = value;
                SetProperty(ref this._bookmarkName, value);
                ValidateBookmark();
            }
        }

        public string BookmarkUrl
        {
            get { return this._bookmarkUrl; }
            set
            {
                Bookmark.Url = value;
                SetProperty(ref this._bookmarkUrl, value);
                ValidateBookmark();
            }
        }

        public bool IsBookmarkValid
        {
            get { return this._isBookmarkValid; }
            set { SetProperty(ref this._isBookmarkValid, value); }
        }

        #endregion

        #region Constructor

        public UpdateBookmarkPageViewModelBase()
        {
            Bookmark = new BookmarkModel();
        }

        #endregion

        #region Methods

        private void ValidateBookmark()
        {
            bool isValid = true;

            // For example, the name Lab with a URL of only spaces gives false; a non-blank name
            // and URL give true.
            if (string.IsNullOrWhiteSpace(BookmarkName))
            {
                isValid = false;
            }

            if (string.IsNullOrWhiteSpace(BookmarkUrl))
            {
                isValid = false;
            }

            IsBookmarkValid = isValid;
        }

        #endregion
    }
}
