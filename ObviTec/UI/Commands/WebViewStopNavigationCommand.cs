/*
 * Broadcasts a user-cancel message, then OnWebNavigationStoppedMessage with the command's string
 * argument. The navigation service reacts to the second message by showing the bookmarks page and,
 * for a non-blank description, an alert.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Messages;
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class WebViewStopNavigationCommand : CommandBase
    {
        public WebViewStopNavigationCommand(IMessagingService messagingService)
        {
            this.Command = new Command<string>(
                (description) =>
                    {
                        messagingService.Send(new UserCanceledActionMessage());
                        messagingService.Send(new OnWebNavigationStoppedMessage { Description = description });
                    });
        }
    }
}
