/*
 * Opens the camera page only when a camera service can be resolved, reports a device, and has no
 * error message. Otherwise an alert explains the first condition that failed, and no navigation
 * happens.
 */
namespace ObviTec.UI.Commands
{
    using System;

    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class ShowCameraCommand : CommandBase
    {
        public ShowCameraCommand(IMessagingService messaging, INavigationService navigationService)
        {
            this.Command = new Command(
                async () =>
                {
                    ICameraService cameraService = null;
                    try
                    {
                        // A failure to resolve the service is reported to Insights and then
                        // treated like a missing service.
                        cameraService = Resolver.Resolve<ICameraService>();
                    }
                    catch (Exception e)
                    {
                        Resolver.Resolve<IInsightsService>().Report(e);
                    }

                    if (cameraService == null || !cameraService.HasCamera || !string.IsNullOrWhiteSpace(cameraService.ErrorMessage))
                    {
                        // The texts follow the order of the test above: a null service gives the
                        // start-failure text before the device or error text is considered.
                        var cameraErrorMessage = cameraService == null
                                                     ? "Failed to start camera service."
                                                     : !cameraService.HasCamera
                                                           ? "No video device detected."
                                                           : cameraService.ErrorMessage;

                        await navigationService.DisplayAlert("Camera Error", cameraErrorMessage, "Ok");
                        return;
                    }

                    messaging.Send(new NavigateToPageMessage { Target = "CameraPage", ShowBackButton = true });
                });
        }
    }
}
