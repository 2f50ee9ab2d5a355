/*
 * Takes a picture and hands its file path to the bridge as a TakePictureBridgeRequest. Once the
 * camera is ready, a begin message is sent, and each of the three later exits sends a completed
 * message, so listeners can pair the two. Nothing is sent when the camera is not ready.
 */
namespace ObviTec.UI.Commands
{
    using System;

    using ObviTec.Data.Messages.Camera;
    using ObviTec.Data.Models.Camera;
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Views;

    using Xamarin.Forms;

    public class TakePictureCommand : CommandBase
    {
        /// <summary>
        /// Kept so that TakePictureCompleted can send messages outside the constructor's lambda.
        /// </summary>
        private IMessagingService _messagingService;

        public TakePictureCommand(INavigationService navigationService, IMessagingService messagingService, ICameraService cameraService)
        {
            this._messagingService = messagingService;
            this.Command = new Command(
                async () =>
                    {
                        if (!cameraService.IsCameraReady)
                        {
                            return;
                        }

                        messagingService.Send(new OnCameraTakePictureBeginMessage());

                        string filePath = null;
                        string takePictureErrorMessage = null;
                        // An exception's message takes priority over the service's own
                        // ErrorMessage, and the exception is also reported to Insights.
                        try
                        {
                            filePath = await cameraService.TakePicture();
                        }
                        catch (Exception e)
                        {
                            takePictureErrorMessage = e.Message;
                            Resolver.Resolve<IInsightsService>().Report(e);
                        }

                        // When TakePicture throws, its message is used; otherwise ErrorMessage is
                        // used. An error left on the service therefore stops the bridge request
                        // even when a path was returned.
                        takePictureErrorMessage = takePictureErrorMessage ?? cameraService.ErrorMessage;

                        if (!string.IsNullOrWhiteSpace(takePictureErrorMessage))
                        {
                            await navigationService.DisplayAlert("Camera Error", takePictureErrorMessage, "Ok");
                            this.TakePictureCompleted();
                            return;
                        }

                        // With no error and no path, the run ends with only the completed message.
                        if (string.IsNullOrWhiteSpace(filePath))
                        {
                            this.TakePictureCompleted();
                            return;
                        }

                        Resolver.Resolve<IBridgeRequestDispatcher>().Send<TakePictureBridgeRequest>(new TakePictureModel { Url = filePath });

                        this.TakePictureCompleted();
                    });
        }

        /// <summary>
        /// Sends the end-of-capture message that pairs with the begin message sent above.
        /// </summary>
        private void TakePictureCompleted()
        {
            this._messagingService.Send(new OnCameraTakePictureCompletedMessage());
        }
    }
}
