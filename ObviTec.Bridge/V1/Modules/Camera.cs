/*
 * Camera module exported to the web page: the page can open or close the native camera, and a
 * native TakePictureBridgeRequest is forwarded back to the page's takePicture function with the
 * picture URL as a quoted string.
 */
using System;
using System.Text;
using ObviTec.Bridge.V1.Attributes;
using System.Runtime.CompilerServices;
using ObviTec.Bridge.V1.Models;
using ObviTec.Data.Messages.Camera;
using ObviTec.Data.Models.Camera;

namespace ObviTec.Bridge.V1.Modules
{
	public class Camera : ModuleBase
	{
		protected override void SubscribeToMessages()
		{
			_messagingService.Subscribe<TakePictureBridgeRequest>(this, message =>
			{
				TakePicture(message.Model as TakePictureModel);
			});
		}

		protected override void UnsubscribeFromMessages()
		{
			_messagingService.Unsubscribe<TakePictureBridgeRequest>(this);
		}

		[ExportJavascript]
		private void ShowCamera()
		{
			_messagingService.Send(new ShowCameraBridgeRequest());
		}

		[ExportJavascript]
		private void CloseCamera()
		{
			_messagingService.Send(new CloseCameraBridgeRequest());
		}

		[ExportCallback]
		private void TakePicture(TakePictureModel model)
		{
			// The URL is escaped and wrapped in single quotes so it lands in the generated script
			// as one string literal; a'b.jpg becomes takePicture('a\'b.jpg').
			var jsCallback = new JavascriptCallback()
			{
				FunctionName = "takePicture",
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
