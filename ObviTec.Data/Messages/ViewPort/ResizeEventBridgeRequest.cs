/*
 * Empty subclass; any event data is carried by the inherited Model.
 */
namespace ObviTec.Data.Messages.ViewPort
{
	public class ResizeEventBridgeRequest : BridgeRequestBase
	{
	}
}
