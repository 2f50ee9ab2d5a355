/*
 * Relays browser console output to native logging and lets native code switch the page's remote
 * logging on or off. Log receives a message model deserialized from the request query; a
 * UseRemoteLoggerBridgeRequest calls the page's useRemoteLogger function.
 */
using System;
using ObviTec.Bridge.V1.Attributes;
using System.Runtime.CompilerServices;
using ObviTec.Bridge.V1.Models;
using ObviTec.Data.Messages.RemoteConsoleLogger;
using ObviTec.Data.Models.RemoteConsoleLogger;

namespace ObviTec.Bridge.V1.Modules
{
	public class RemoteConsoleLogger : ModuleBase
	{
		protected override void SubscribeToMessages()
		{
			_messagingService.Subscribe<UseRemoteLoggerBridgeRequest>(this, message =>
			{
				UseRemoteLogger(message.Enabled);
			});
		}

		protected override void UnsubscribeFromMessages()
		{
			_messagingService.Unsubscribe<UseRemoteLoggerBridgeRequest>(this);
		}

		[ExportJavascript]
		private void Log(RemoteConsoleMessageModel message)
		{
			_messagingService.Send(new RemoteConsoleLoggerBridgeRequest()
			{
				Model = new RemoteConsoleLoggerModel()
				{
					Message = string.Format("Browser console: {0}", message.Message)
				}
			});
		}

		[ExportCallback]
		private void UseRemoteLogger(bool useRemoteLogger)
		{
			// The bool is lowercased and left unquoted, so the page receives a JavaScript literal:
			// useRemoteLogger(true) or useRemoteLogger(false).
			var jsCallback = new JavascriptCallback()
			{
				FunctionName = "useRemoteLogger",
				Args = new string[] { 
												  string.Format("{0}", 
												                useRemoteLogger.ToString().ToLower())}
			};
			CallJavascriptFunction(jsCallback);
		}

	}
}
