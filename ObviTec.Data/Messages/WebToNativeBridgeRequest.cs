/*
 * Holds one Url string and, unlike BridgeRequestBase subclasses, has no Model.
 */
namespace ObviTec.Data.Messages
{
	public class WebToNativeBridgeRequest
	{
		public string Url { get; set; }
	}
}
