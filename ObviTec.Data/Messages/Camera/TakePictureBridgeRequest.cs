/*
 * Empty subclass, so its payload is whatever object sits in Model.
 */
namespace ObviTec.Data.Messages.Camera
{
    public class TakePictureBridgeRequest : BridgeRequestBase
    {
    }
}
