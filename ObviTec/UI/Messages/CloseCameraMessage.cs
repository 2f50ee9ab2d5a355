/*
 * Empty signal sent by the close-camera command; it carries no data.
 */
namespace ObviTec.UI.Messages
{
    public class CloseCameraMessage
    {
    }
}
