/*
 * Builds a parameterless command whose only action is to call Invalidate on the server options
 * service.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Services;

    using Xamarin.Forms;

    public class InvalidateServerOptionsCommand : CommandBase
    {
        public InvalidateServerOptionsCommand(IServerOptionsService serverOptionsService)
        {
            Command = new Command(() =>
                {
                    serverOptionsService.Invalidate();
                });
        }
    }
}
