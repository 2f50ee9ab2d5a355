/*
 * No members of its own; the payload is the inherited Model object.
 */
namespace ObviTec.Data.Messages.PhotoLibrary
{
    public class PhotoSelectedBridgeRequest : BridgeRequestBase
    {
    }
}
