/*
 * Photo library module exported to the web page: the page can open the native photo library, and a
 * native PhotoSelectedBridgeRequest is passed back to the page's photoSelected function with the
 * chosen photo's URL.
 */
using System;
using System.Text;
using ObviTec.Bridge.V1.Attributes;
using System.Runtime.CompilerServices;
using ObviTec.Data.Messages.PhotoLibrary;
using ObviTec.Data.Models.PhotoLibrary;
using ObviTec.Bridge.V1.Models;

namespace ObviTec.Bridge.V1.Modules
{
	public class PhotoLibrary : ModuleBase
	{
		protected override void SubscribeToMessages()
		{
			_messagingService.Subscribe<PhotoSelectedBridgeRequest>(this, message =>
			{
				PhotoSelected(message.Model as PhotoSelectedModel);
			});
		}

		protected override void UnsubscribeFromMessages()
		{
			_messagingService.Unsubscribe<PhotoSelectedBridgeRequest>(this);
		}

		[ExportJavascript]
		private void Show()
		{
			_messagingService.Send(new ShowPhotoLibraryBridgeRequest());
		}

		[ExportCallback]
		private void PhotoSelected(PhotoSelectedModel model)
		{
			// The escaped URL is wrapped in single quotes, so a'b.jpg reaches the page as
			// photoSelected('a\'b.jpg').
			var jsCallback = new JavascriptCallback()
			{
				FunctionName = "photoSelected",
				Args = new string[] {
												string.Format("'{0}'", EscapeJavascriptString(model.Url))}
			};
			CallJavascriptFunction(jsCallback);
		}

		private static string EscapeJavascriptString(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}

			var sb = new StringBuilder(value.Length);
			foreach (var c in value)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\'': sb.Append("\\'"); break;
					case '"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\u2028': sb.Append("\\u2028"); break;
					case '\u2029': sb.Append("\\u2029"); break;
					default:
						if (c < 0x20)
						{
							sb.AppendFormat("\\u{0:x4}", (int)c);
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}

			return sb.ToString();
		}
	}
}
