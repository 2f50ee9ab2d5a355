/*
 * Empty signal; the camera view model refreshes flash and zoom on it.
 */
namespace ObviTec.UI.Messages
{
    public class CameraSessionStartedMessage
    {
    }
}
