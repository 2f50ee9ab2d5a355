/*
 * Empty signal that marks the camera busy, with a five-second fallback reset.
 */
namespace ObviTec.UI.Messages
{
    public class OnCameraTakePictureBeginMessage
    {
    }
}
