/*
 * Base for request types whose payload is an untyped object held in Model.
 */
namespace ObviTec.Data.Messages
{
	public abstract class BridgeRequestBase
	{
		public object Model { get; set; }
	}
}
