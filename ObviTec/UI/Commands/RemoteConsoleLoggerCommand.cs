/*
 * Exposes a command that passes a RemoteConsoleLoggerModel's message to the remote logger. The
 * logger is looked up from the resolver each time the command runs, not once at construction.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Models.RemoteConsoleLogger;
    using ObviTec.Data.Services;
    using ObviTec.Services;

    using Xamarin.Forms;

    public class RemoteConsoleLoggerCommand : CommandBase
    {
        public RemoteConsoleLoggerCommand()
        {
            this.Command = new Command<RemoteConsoleLoggerModel>(
                model =>
                    {
                        Resolver.Resolve<IRemoteLogger>().Log(model.Message);
                    });
        }
    }
}
