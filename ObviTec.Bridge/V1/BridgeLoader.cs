/*
 * Version 1.0 loader that decides which web requests belong to the bridge and drives the web
 * view's location. Load points the view at the server's "/native" fragment; once the script
 * injection message arrives, it moves to "/" and reports a successful server connection.
 */
using System;
using ObviTec.Bridge.V1.Services;
using ObviTec.Bridge.Services;
using ObviTec.Data.Messages;
using ObviTec.Data.Services;
using ObviTec.Bridge.V1.Modules;
using ObviTec.Bridge.V1.Messages;

namespace ObviTec.Bridge.V1
{
	public class BridgeLoader : BridgeLoaderBase
	{
		private IMessagingService _messagingService;

		//---- Public Properties  -----
		public override Version InterfaceVersion
		{
			get { return new Version(1, 0); }
		}

		//---- Public Methods  -----
		public override bool ShouldHandleRequest(string url)
		{
			// Resolved on every call, so BridgeResolver must already hold a resolver; new Uri
			// throws on a relative or malformed url.
			var protocol = BridgeResolver.Resolve<INativeWebBridge>().Protocol;

			var uri = new Uri(url);
			// Scheme comparison is case-sensitive; Uri lowercases the scheme, so this matches only
			// while protocol is lowercase.
			if (uri.Scheme == protocol)
			{
				return true;
			}

			return false;
		}

		//---- Constructor  -----
		public BridgeLoader(IResolverFactory resolverFactory, IMessagingService messagingService) : base(resolverFactory)
		{
			_messagingService = messagingService;
			// Subscribing in the constructor means the switch to "/" happens whenever
			// OnJavascriptInjected is sent while this loader exists.
			SubscribeToMessages();
		}

		//---- Private Methods  -----
		private void SubscribeToMessages()
		{
			_messagingService.Subscribe<OnJavascriptInjected>(this, message =>
			{
				OnJavascriptInjected();
			});
		}

		public override void Load(string url)
		{
			base.Load(url);

			UriBuilder builder = new UriBuilder(ServerUrl);
			builder.Fragment = "/native";
			Uri uri = builder.Uri;
			_messagingService.Send(new OnWebLocationChanged() { Url = uri.AbsoluteUri });
		}

		private void OnJavascriptInjected()
		{
			UriBuilder builder = new UriBuilder(ServerUrl);
			builder.Fragment = "/";
			Uri uri = builder.Uri;
			_messagingService.Send(new OnWebLocationChanged() { Url = uri.AbsoluteUri });
			_messagingService.Send(new OnConnectToServerSuccessMessage());
		}
	}
}
