/*
 * Shows the bookmarks stored in app settings and routes an action chosen for one bookmark to one
 * of three injected commands. While the page is visible, it reloads the list on
 * OnBookmarksUpdatedMessage and handles OnBookmarkActionMessage; OnDisappearing ends both
 * subscriptions. ShowBookmarkActions and AddBookmark are exposed for binding, while connect, edit
 * and delete are reached only through action messages.
 */
namespace ObviTec.UI.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using ObviTec.Data.Services;
    using ObviTec.UI.Commands;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    /// <summary>
    /// Bookmarks page view model: lists the saved bookmarks and carries out the action chosen for
    /// one of them.
    /// </summary>
    public class BookmarksPageViewModel : ViewModelBase
    {
        #region Fields

        private IAppSettings _appSettings;
        private IMessagingService _messagingService;

        /// <summary>
        /// These three are not bound; OnBookmarkAction runs them with the bookmark carried by the
        /// message.
        /// </summary>
        private ICommand _connectToServer;
        private ICommand _editBookmark;
        private ICommand _deleteBookmark;

        private IEnumerable<BookmarkModel> _bookmarks;

        #endregion

        #region Properties

        public ICommand ShowBookmarkActions { get; protected set; }
        public ICommand AddBookmark { get; protected set; }

        /// <summary>
        /// The very objects the settings hold, so updates and deletes find them by reference.
        /// </summary>
        public IEnumerable<BookmarkModel> Bookmarks
        {
            get { return this._bookmarks; }
            set { SetProperty(ref this._bookmarks, value); }
        }

        #endregion

        #region Constructor

        public BookmarksPageViewModel(
            IAppSettings appSettings,
            IMessagingService messagingService,
            ICommand showBookmarkActionsCommand,
            ICommand connectToServerCommand,
            ICommand addBookmarkCommand,
            ICommand editBookmarkCommand,
            ICommand deleteBookmarkCommand)
        {
            this._appSettings = appSettings;
            this._messagingService = messagingService;
            this._connectToServer = connectToServerCommand;
            this._editBookmark = editBookmarkCommand;
            this._deleteBookmark = deleteBookmarkCommand;

            ShowBookmarkActions = showBookmarkActionsCommand;
            AddBookmark = addBookmarkCommand;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes only while visible, so a hidden bookmarks page never acts on a choice made on
        /// another one.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Loaded before subscribing, so the list is current each time the page appears,
            // including changes made while it was hidden.
            LoadBookmarks();

            // Any update message reloads the whole list from settings rather than patching the
            // shown one.
            this._messagingService.Subscribe<OnBookmarksUpdatedMessage>(this, message => LoadBookmarks());
            this._messagingService.Subscribe<OnBookmarkActionMessage>(this, OnBookmarkAction);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // Both subscriptions have to be removed here; a missed one would keep this view model
            // acting on messages after its page is gone.
            this._messagingService.Unsubscribe<OnBookmarksUpdatedMessage>(this);
            this._messagingService.Unsubscribe<OnBookmarkActionMessage>(this);
        }

        private void LoadBookmarks()
        {
            // A new List instance every time, so SetProperty sees a different reference and raises
            // PropertyChanged even when the contents are unchanged.
            Bookmarks = new List<BookmarkModel>(this._appSettings.GetBookmarks());
        }

        private void OnBookmarkAction(OnBookmarkActionMessage message)
        {
            // Actions other than Connect, Edit and Delete match no case and are ignored.
            switch (message.BookmarkAction)
            {
                case BookmarkActions.Connect:
                    // Each command receives the BookmarkModel itself as its parameter.
                    this._connectToServer.Execute(message.Bookmark);
                    break;
                case BookmarkActions.Edit:
                    this._editBookmark.Execute(message.Bookmark);
                    break;
                case BookmarkActions.Delete:
                    this._deleteBookmark.Execute(message.Bookmark);
                    break;
            }
        }

        #endregion
    }
}
