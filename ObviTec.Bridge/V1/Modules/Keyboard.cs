/*
 * Keyboard module exported to the web page; its two methods send the same
 * ShowKeyboardOnFocusBridgeRequest, with Enabled true to show the native keyboard when a field
 * takes focus and false to stop that.
 */
using ObviTec.Bridge.V1.Attributes;
using System.Runtime.CompilerServices;
using ObviTec.Bridge.V1.Models;
using ObviTec.Data.Services;
using ObviTec.Data.Messages.Keyboard;
using ObviTec.Data.Models.Keyboard;

namespace ObviTec.Bridge.V1.Modules
{
	public class Keyboard : ModuleBase
	{
		[ExportJavascript]
		private void ShowKeyboardOnFocus()
		{
			_messagingService.Send(new ShowKeyboardOnFocusBridgeRequest()
			{
				Model = new ShowKeyboardOnFocusModel()
				{
					Enabled = true
				}
			});
		}

		[ExportJavascript]
		private void DisableShowKeyboardOnFocus()
		{
			_messagingService.Send(new ShowKeyboardOnFocusBridgeRequest()
			{
				Model = new ShowKeyboardOnFocusModel()
				{
					Enabled = false
				}
			});
		}
	}
}
