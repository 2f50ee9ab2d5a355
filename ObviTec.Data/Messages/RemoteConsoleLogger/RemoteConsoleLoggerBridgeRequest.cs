/*
 * Adds nothing beyond the untyped Model inherited from BridgeRequestBase.
 */
namespace ObviTec.Data.Messages.RemoteConsoleLogger
{
    public class RemoteConsoleLoggerBridgeRequest : BridgeRequestBase
    {
    }
}
