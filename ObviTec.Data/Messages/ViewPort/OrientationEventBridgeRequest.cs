/*
 * Adds no members; event data goes in the inherited Model object.
 */
namespace ObviTec.Data.Messages.ViewPort
{
	public class OrientationEventBridgeRequest : BridgeRequestBase
	{
	}
}
