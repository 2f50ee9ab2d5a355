/*
 * Server list module exported to the web page; ShowServerList asks native code to show the server
 * list with a back button.
 */
using ObviTec.Bridge.V1.Attributes;
using ObviTec.Data.Messages.ServerList;
using ObviTec.Data.Models.ServerList;

namespace ObviTec.Bridge.V1.Modules
{
	public class ServerList : ModuleBase
	{
		[ExportJavascript]
		private void ShowServerList()
		{
			_messagingService.Send(new ShowServerListBridgeRequest()
			{
				Model = new ShowServerListModel(){
					ShowBackButton = true
				}
			});
		}
	}
}
