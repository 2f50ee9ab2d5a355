/*
 * Builds an async command that stores a new bookmark. The connection manager checks the bookmark's
 * URL first. An invalid URL shows an alert, which is awaited before an
 * InvalidBookmarkUrlErrorMessage is sent, and nothing is stored. A valid bookmark gets
 * LastAccessed set to the current local time, is saved through the app settings, and an
 * OnBookmarksUpdatedMessage tells listeners to reload.
 */
namespace ObviTec.UI.Commands
{
    using System;

    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class CreateBookmarkCommand : CommandBase
    {
        public CreateBookmarkCommand(
            IAppSettings appSettings,
            IMessagingService messagingService,
            INavigationService navigationService,
            IConnectionManager connectionManager)
        {
            Command = new Command<BookmarkModel>(async bookmark =>
                {
                    if (!connectionManager.IsServerUrlValid(bookmark.Url))
                    {
                        await navigationService.DisplayAlert("Bookmark Error", "Server address is invalid.", "Ok");
                        messagingService.Send(new InvalidBookmarkUrlErrorMessage { Url = bookmark.Url });
                        return;
                    }

                    bookmark.LastAccessed = DateTime.Now;

                    appSettings.CreateBookmark(bookmark);
                    messagingService.Send(new OnBookmarksUpdatedMessage());
                });
        }
    }
}
