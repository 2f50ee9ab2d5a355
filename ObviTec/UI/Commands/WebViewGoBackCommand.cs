/*
 * Exposes a parameterless command that broadcasts WebViewGoBackMessage and leaves the handling of
 * going back to its subscribers.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class WebViewGoBackCommand : CommandBase
    {
        public WebViewGoBackCommand(IMessagingService messagingService)
        {
            this.Command = new Command(
                () =>
                {
                    messagingService.Send(new WebViewGoBackMessage());
                });
        }
    }
}
