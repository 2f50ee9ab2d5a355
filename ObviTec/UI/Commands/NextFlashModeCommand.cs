/*
 * Builds a command that moves the camera to the next supported flash mode. It does nothing if the
 * camera has no flash or if the current mode is missing from the supported list. Otherwise it
 * applies the next mode and sends an OnCameraSetFlashModeMessage carrying it.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class NextFlashModeCommand : CommandBase
    {
        public NextFlashModeCommand(IMessagingService messagingService, ICameraService cameraService)
        {
            Command = new Command(() =>
                {
                    if (!cameraService.SupportsFlash)
                    {
                        return;
                    }

                    var modeIndex = cameraService.SupportedFlashModes.IndexOf(cameraService.CurrentFlashMode);

                    if (modeIndex < 0)
                    {
                        return;
                    }

                    modeIndex++;

                    // Wraps past the end. For example, with three supported modes and the current
                    // mode at index 2, the index becomes 3 and resets to 0.
                    if (modeIndex >= cameraService.SupportedFlashModes.Count)
                    {
                        modeIndex = 0;
                    }

                    cameraService.CurrentFlashMode = cameraService.SupportedFlashModes[modeIndex];

                    messagingService.Send(new OnCameraSetFlashModeMessage { FlashMode = cameraService.CurrentFlashMode });
                });
        }
    }
}
