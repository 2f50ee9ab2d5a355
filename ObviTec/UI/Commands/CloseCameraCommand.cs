/*
 * Builds a parameterless command that writes a remote log line and then broadcasts a
 * CloseCameraMessage. The logger is resolved each time the command runs, not when it is built.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class CloseCameraCommand : CommandBase
    {
        public CloseCameraCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                Resolver.Resolve<IRemoteLogger>().Log("Close camera...");
                messagingService.Send(new CloseCameraMessage());
            });
        }
    }
}
