/*
 * Exposes a parameterless command that broadcasts WebViewGoForwardMessage and leaves the handling
 * of going forward to its subscribers.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class WebViewGoForwardCommand : CommandBase
    {
        public WebViewGoForwardCommand(IMessagingService messagingService)
        {
            this.Command = new Command(
                () =>
                {
                    messagingService.Send(new WebViewGoForwardMessage());
                });
        }
    }
}
