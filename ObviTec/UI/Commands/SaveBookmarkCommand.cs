/*
 * Saves an edited bookmark after checking its new URL with the connection manager's URL rule. An
 * invalid URL shows an alert and, once the alert is dismissed, broadcasts
 * InvalidBookmarkUrlErrorMessage without saving. A valid URL replaces the current bookmark in app
 * settings and broadcasts OnBookmarksUpdatedMessage, which the navigation service uses to pop the
 * update page.
 */
namespace ObviTec.UI.Commands
{
    using System;

    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class SaveBookmarkCommand : CommandBase
    {
        public SaveBookmarkCommand(
            IAppSettings appSettings,
            IMessagingService messagingService,
            INavigationService navigationService,
            IConnectionManager connectionManager)
        {
            this.Command = new Command<UpdateBookmarkModel>(
                async updatedBookmark =>
                    {
                        if (!connectionManager.IsServerUrlValid(updatedBookmark.NewBookmark.Url))
                        {
                            await navigationService.DisplayAlert("Bookmark Error", "Server address is invalid.", "Ok");
                            messagingService.Send(new InvalidBookmarkUrlErrorMessage { Url = updatedBookmark.NewBookmark.Url });
                            return;
                        }
                        appSettings.UpdateBookmark(updatedBookmark.CurrentBookmark, updatedBookmark.NewBookmark);
                        messagingService.Send(new OnBookmarksUpdatedMessage());
                    });
        }
    }
}
