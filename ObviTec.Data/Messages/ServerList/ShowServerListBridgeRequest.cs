/*
 * Declares no members; any payload travels in the inherited Model.
 */
namespace ObviTec.Data.Messages.ServerList
{
    public class ShowServerListBridgeRequest : BridgeRequestBase
    {
    }
}
