/*
 * Builds a command that asks for confirmation before it deletes a bookmark. The dialog runs on the
 * main thread through the device's BeginInvokeOnMainThread, so Execute returns before the user
 * answers. Only when the user picks Delete is the bookmark removed from settings and an
 * OnBookmarksUpdatedMessage sent.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class DeleteBookmarkCommand : CommandBase
    {
        public DeleteBookmarkCommand(
            IPlatformIndependentDevice device,
            INavigationService navigationService,
            IAppSettings appSettings,
            IMessagingService messagingService)
        {
            Command = new Command<BookmarkModel>(bookmark =>
                {
                    device.BeginInvokeOnMainThread(async () =>
                        {
                            bool choice = await navigationService.DisplayAlert("Delete Server?", bookmark.Name, "Delete", "Cancel");

                            if (choice)
                            {
                                appSettings.DeleteBookmark(bookmark);
                                messagingService.Send(new OnBookmarksUpdatedMessage());
                            }
                        });
                });
        }
    }
}
