/*
 * Holds one Enabled flag and does not derive from BridgeRequestBase.
 */
namespace ObviTec.Data.Messages.RemoteConsoleLogger
{
    public class UseRemoteLoggerBridgeRequest
    {
        public bool Enabled { get; set; }
    }
}
