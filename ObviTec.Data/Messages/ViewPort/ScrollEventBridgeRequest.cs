/*
 * Declares nothing of its own; data rides in the inherited Model.
 */
namespace ObviTec.Data.Messages.ViewPort
{
	public class ScrollEventBridgeRequest : BridgeRequestBase
	{
	}
}
