/*
 * Declares nothing of its own; data rides in the inherited Model object.
 */
namespace ObviTec.Data.Messages.Camera
{
    public class ShowCameraBridgeRequest : BridgeRequestBase
    {
    }
}
