/*
 * Checks a bookmark's server address and then the server behind it, in a fixed order: URL form and
 * scheme, host reachability (supplied by subclasses), a server-info REST query, a minimum version
 * check, and last, loading a bridge for the server's bridge version. The bookmark becomes Current,
 * and a ConnectToServerMessage is broadcast, only after the URL passes. A check that fails is
 * reported by broadcasting a ConnectToServerErrorMessage that carries Current and a reason.
 * Current is cleared when the application-destroy message arrives.
 */
namespace ObviTec.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using ObviTec.BridgeLoader;
    using ObviTec.Data.Models;
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public abstract class ConnectionManagerBase : IConnectionManager
    {
        protected IMessagingService _messagingService;
        protected IBridgeFactory _bridgeFactory;

        /// <summary>
        /// The minimum version is kept as text for the error message and as a parsed Version for
        /// comparison; "9.02.01" parses to 9.2.1.
        /// </summary>
        private readonly Version MINIMUM_CYVATRO_VERSION;
        private readonly string MINIMUM_CYVATRO_VERSION_TEXT = "9.02.01";

        /// <summary>
        /// Each platform subclass supplies this; it is read after Current is set and the connect
        /// message is sent.
        /// </summary>
        public abstract bool IsHostReachable { get; }

        /// <summary>
        /// Holds the last bookmark whose URL passed validation in ConnectToServer; it stays set
        /// when a later check fails and is cleared by the destroy message.
        /// </summary>
        public BookmarkModel Current { get; private set; }

        public ConnectionManagerBase(IMessagingService messagingService, IBridgeFactory bridgeFactory)
        {
            this._messagingService = messagingService;
            this._bridgeFactory = bridgeFactory;
            this.MINIMUM_CYVATRO_VERSION = new Version(this.MINIMUM_CYVATRO_VERSION_TEXT);
            this.SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            this._messagingService.Subscribe<OnApplicationDestroyMessage>(
                this,
                message =>
                    {
                        this.Current = null;
                    });
        }

        public bool IsServerUrlValid(string url)
        {
            var schemes = new List<string> { "http", "https" };

            try
            {
                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return false;
                }

                Uri uriResult = null;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uriResult))
                {
                    return false;
                }

                if (!schemes.Contains(uriResult.Scheme))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Runs the connection checks in order and stops at the first one that fails. This method
        /// sends no success message; a loaded bridge is the last step.
        /// </summary>
        public async void ConnectToServer(BookmarkModel bookmark)
        {
            if (!this.IsServerUrlValid(bookmark.Url))
            {
                // Current is not updated yet at this point, so the error message carries the
                // previous bookmark, or null.
                this.ServerValidationFailed($"Server address is invalid.");
                return;
            }

            var restClient = Resolver.Resolve<IRestClient>();

            // Current is set before the message so that listeners and later error reports see this
            // bookmark.
            this.Current = bookmark;
            this._messagingService.Send(new ConnectToServerMessage { Bookmark = this.Current });

            if (!this.IsHostReachable)
            {
                this.ServerValidationFailed($"Could not reach host.");
                return;
            }

            var response = await restClient.Get<ServerInfo>(new ServerInfoHttpQuery { BaseAddress = this.Current.Url });

            // A request the user canceled ends the attempt with no error message.
            if (response.UserCanceled)
            {
                return;
            }

            // A zero status code is reported with the client's own error text instead of the
            // generic server message.
            if (response.StatusCode == 0)
            {
                this.ServerValidationFailed(response.ErrorText);
                return;
            }

            // An unsuccessful response, a missing body, or server info without the server flag is
            // reported as the wrong kind of server.
            if (!response.Success || response.Result == null || !response.Result.IsCalvefenServer)
            {
                this.ServerValidationFailed($"Server is not an CyvaTro Mobile server.");
                return;
            }

            // An empty version text also counts as the wrong kind of server.
            if (string.IsNullOrWhiteSpace(response.Result.AfVersionText))
            {
                this.ServerValidationFailed($"Server is not an CyvaTro Mobile server.");
                return;
            }

            // A version text below the minimum is refused, such as "9.02.00 Build 114".
            Version afVersion;
            // A version text that cannot be parsed skips this check, and the connection goes on;
            // only a parsed version below the minimum is refused.
            if (Resolver.Resolve<ICyvaTroVersion>().TryParse(response.Result.AfVersionText, out afVersion) && afVersion < this.MINIMUM_CYVATRO_VERSION)
            {
                this.ServerValidationFailed($"CyvaTro Mobile requires CyvaTro version {this.MINIMUM_CYVATRO_VERSION_TEXT}");
                return;
            }

            // The bridge version is formatted with two decimals and a point whatever the phone's
            // language, for example 1.5 becomes "1.50".
            var calvefenBridgeLoadResult = this._bridgeFactory.Create(this.Current.Url, response.Result.CalvefenBridgeVersion.ToString("0.00", CultureInfo.InvariantCulture));
            // The bridge factory's result decides the final outcome, and its error text becomes
            // the reason.
            if (!calvefenBridgeLoadResult.Success)
            {
                this.ServerValidationFailed(calvefenBridgeLoadResult.ErrorText);
            }
        }

        /// <summary>
        /// Every error report goes through here, so each one carries Current as its bookmark.
        /// </summary>
        private void ServerValidationFailed(string reason)
        {
            this._messagingService.Send(new ConnectToServerErrorMessage { Bookmark = this.Current, Description = reason });
        }
    }
}
