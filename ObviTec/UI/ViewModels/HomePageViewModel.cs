/*
 * Tracks the home page's connection state. It subscribes in the constructor, so its handlers stay
 * attached for the whole life of the instance, not just while the page is shown. On appearing, if
 * there is no current connection and no known ServerUrl, it runs the connect command with a null
 * argument. ServerUrl follows web location changes and is cleared on connect errors, stopped
 * navigation and application destroy. A connect message with no usable bookmark opens the bookmark
 * list without a back button.
 */
namespace ObviTec.UI.ViewModels
{
    using System.Windows.Input;

    using ObviTec.Data.Models.ServerList;
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;
    using ObviTec.Data.Messages;

    public class HomePageViewModel : ViewModelBase
    {
        #region Fields

        private IAppSettings _appSettings;
        private IMessagingService _messagingService;
        private IConnectionManager _connectionManager;

        /// <summary>
        /// The bookmark from the last connect message; it is null when that message had no usable
        /// URL.
        /// </summary>
        private BookmarkModel _server;
        private string _serverUrl;

        #endregion

        #region Properties

        public ICommand ConnectToServer { get; protected set; }
        public ICommand ShowBookmarks { get; protected set; }
        public ICommand GoBack { get; protected set; }
        public ICommand GoForward { get; protected set; }

        public string ServerUrl
        {
            get { return this._serverUrl; }
            set { SetProperty(ref this._serverUrl, value); }
        }

        #endregion

        #region Constructor

        public HomePageViewModel(
            IAppSettings appSettings,
            IMessagingService messagingService,
            IConnectionManager connectionManager,
            ICommand connectToServerCommand,
            ICommand showBookmarksCommand,
            ICommand goBackCommand,
            ICommand goForwardCommand)
        {
            this._appSettings = appSettings;
            this._messagingService = messagingService;
            this._connectionManager = connectionManager;

            ConnectToServer = connectToServerCommand;
            ShowBookmarks = showBookmarksCommand;
            GoBack = goBackCommand;
            GoForward = goForwardCommand;

            SubscribeToMessages();
        }

        #endregion

        #region Methods

        public override void OnAppearing()
        {
            if (this._connectionManager.Current == null)
            {
                LoadWebContent();
            }
        }

        private void LoadWebContent()
        {
            // A non-null ServerUrl means a location was already reported, so connecting again is
            // skipped; the clearing handlers below allow it again.
            if (ServerUrl != null)
            {
                return;
            }

            ConnectToServer.Execute(null);
        }

        private void SubscribeToMessages()
        {
            this._messagingService.Subscribe<ConnectToServerMessage>(this, message =>
                {
                    this._server = message.Bookmark;

                    // A URL of only whitespace counts as missing; a bookmark with a usable URL is
                    // only stored by this handler.
                    if (this._server == null || string.IsNullOrWhiteSpace(this._server.Url))
                    {
                        // Clearing the field keeps a bookmark with a blank URL from being
                        // remembered.
                        this._server = null;
                        ShowBookmarks.Execute(new ShowServerListModel { ShowBackButton = false });
                        return;
                    }
                });

            this._messagingService.Subscribe<ConnectToServerErrorMessage>(this, message =>
                {
                    // Clearing ServerUrl lets the next OnAppearing try to connect again.
                    ServerUrl = null;
                });

            this._messagingService.Subscribe<OnWebNavigationStoppedMessage>(this, message =>
                {
                    ServerUrl = null;
                });

            this._messagingService.Subscribe<OnWebLocationChanged>(this, message =>
                {
                    // Follows every location change, so ServerUrl holds the last page reported,
                    // which is not necessarily the bookmark's URL.
                    ServerUrl = message.Url;
                });

            this._messagingService.Subscribe<OnApplicationDestroyMessage>(this, message =>
                {
                    ServerUrl = null;
                });
        }

        #endregion
    }
}
