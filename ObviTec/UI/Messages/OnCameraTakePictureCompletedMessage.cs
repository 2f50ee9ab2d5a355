/*
 * Empty signal that clears the camera busy flag and its pending fallback timer.
 */
namespace ObviTec.UI.Messages
{
    public class OnCameraTakePictureCompletedMessage
    {
    }
}
