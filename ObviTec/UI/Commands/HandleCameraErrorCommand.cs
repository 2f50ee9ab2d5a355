/*
 * Builds an async command that shows the given text in a Camera Error alert and pops the current
 * page once the alert call completes.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Services;

    using Xamarin.Forms;

    public class HandleCameraErrorCommand : CommandBase
    {
        public HandleCameraErrorCommand(INavigationService navigationService)
        {
            Command = new Command<string>(async errorDescription =>
                {
                    await navigationService.DisplayAlert("Camera Error", errorDescription, "Ok");
                    await navigationService.PopAsync();
                });
        }
    }
}
