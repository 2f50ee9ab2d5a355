/*
 * Empty subclass; data, if any, is held in the inherited Model.
 */
namespace ObviTec.Data.Messages.PhotoLibrary
{
    public class ShowPhotoLibraryBridgeRequest : BridgeRequestBase
    {
    }
}
