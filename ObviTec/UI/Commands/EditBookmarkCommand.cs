/*
 * Builds a command that takes the chosen bookmark and sends a navigation request for
 * EditBookmarkPage, with a back button, passing the bookmark along as the page's Model.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class EditBookmarkCommand : CommandBase
    {
        public EditBookmarkCommand(IMessagingService messagingService)
        {
            Command = new Command<BookmarkModel>(bookmark =>
                {
                    messagingService.Send(new NavigateToPageMessage { Target = "EditBookmarkPage", ShowBackButton = true, Model = bookmark });
                });
        }
    }
}
