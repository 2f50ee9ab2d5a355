/*
 * Adds no members; any payload travels in the inherited, untyped Model.
 */
namespace ObviTec.Data.Messages.Camera
{
    public class CloseCameraBridgeRequest : BridgeRequestBase
    {
    }
}
