/*
 * Builds a parameterless Xamarin.Forms command that sends, through the messaging service, a
 * request to navigate to the page named AddBookmarkPage with a back button shown.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class AddBookmarkCommand : CommandBase
    {
        public AddBookmarkCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
                {
                    messagingService.Send(new NavigateToPageMessage { Target = "AddBookmarkPage", ShowBackButton = true });
                });
        }
    }
}
