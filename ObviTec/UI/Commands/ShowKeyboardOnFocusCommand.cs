/*
 * Turns a ShowKeyboardOnFocusModel into a broadcast ShowKeyboardOnFocusMessage by copying its
 * Enabled flag to IsEnabled. The message's subscribers decide what to do with it.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Models.Keyboard;
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class ShowKeyboardOnFocusCommand : CommandBase
    {
        public ShowKeyboardOnFocusCommand(IMessagingService messagingService)
        {
            this.Command = new Command<ShowKeyboardOnFocusModel>(
                (model) =>
                    {
                        messagingService.Send(new ShowKeyboardOnFocusMessage { IsEnabled = model.Enabled });
                    });
        }
    }
}
