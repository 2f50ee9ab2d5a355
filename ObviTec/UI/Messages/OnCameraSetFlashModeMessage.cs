/*
 * Carries the chosen flash mode; the camera view model displays it.
 */
namespace ObviTec.UI.Messages
{
    using ObviTec.UI.Models;

    public class OnCameraSetFlashModeMessage
    {
        public FlashMode FlashMode { get; set; }
    }
}
