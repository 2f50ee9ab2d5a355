/*
 * Message type that carries a single Url string and nothing else.
 */
namespace ObviTec.Data.Messages
{
	public class OnWebLocationChanged
	{
		public string Url { get; set; }
	}
}
