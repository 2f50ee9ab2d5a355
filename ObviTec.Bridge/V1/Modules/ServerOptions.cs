/*
 * Server options module exported to the web page; Invalidate sends an
 * InvalidateServerOptionsBridgeRequest carrying no data.
 */
using ObviTec.Bridge.V1.Attributes;
using ObviTec.Data.Messages.ServerOptions;

namespace ObviTec.Bridge.V1.Modules
{
	public class ServerOptions : ModuleBase
	{
		[ExportJavascript]
		private void Invalidate()
		{
			_messagingService.Send(new InvalidateServerOptionsBridgeRequest() { });
		}
	}
}
