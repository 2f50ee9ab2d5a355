/*
 * Empty subclass whose payload, if any, sits in the inherited Model.
 */
namespace ObviTec.Data.Messages.ServerOptions
{
	public class InvalidateServerOptionsBridgeRequest : BridgeRequestBase
	{
	}
}
