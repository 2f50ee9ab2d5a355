/*
 * The constructor builds the app's Autofac container, installs it as the static Resolver and
 * creates a version "1.00" bridge for a loopback address. It also subscribes to
 * EvaluateJavascriptBridgeRequest, so every script the app would run in the page is captured in
 * order. The tests then hand links to CalvefenWebView, or send messages, and check what gets
 * published and evaluated. Resolver is static and every constructor replaces it, so the assembly
 * attribute turns off parallel runs. Without it, tests in different classes could swap the
 * container under each other.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Jint;
using ObviTec.Bridge;
using ObviTec.Bridge.Services;
using ObviTec.Bridge.V1.Services;
using ObviTec.BridgeLoader;
using ObviTec.Data.Messages;
using ObviTec.Data.Messages.Camera;
using ObviTec.Data.Messages.RemoteConsoleLogger;
using ObviTec.Data.Messages.ServerList;
using ObviTec.Data.Models.Camera;
using ObviTec.Data.Models.RemoteConsoleLogger;
using ObviTec.Data.Models.ServerList;
using ObviTec.Data.Services;
using ObviTec.UI.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObviTec.Tests
{
	/// <summary>
	/// The bridge as the app joins it: AutofacConfig's registrations, the static Resolver, the bridge
	/// factory choosing version 1 and the web view handing it the page's links.
	/// </summary>
	public class BridgeTests
	{
		readonly IMessagingService _messaging;
		readonly CalvefenWebView _webView = new CalvefenWebView();
		/// <summary>
		/// Scripts are kept in the order they were published, so tests can compare whole sequences.
		/// </summary>
		readonly List<string> _evaluated = new List<string>();

		public BridgeTests()
		{
			var builder = new ContainerBuilder();
			AutofacConfig.RegisterDependencies(builder);
			Resolver.SetResolver(new BridgeAutofacResolver(builder.Build()));
			_messaging = Resolver.Resolve<IMessagingService>();
			_messaging.Subscribe<EvaluateJavascriptBridgeRequest>(this, m => _evaluated.Add(m.Javascript));
			// A bridge has to exist before links are handled, and every test below depends on this
			// one having succeeded.
			Assert.True(Resolver.Resolve<IBridgeFactory>().Create("http://127.0.0.1:5000/", "1.00").Success);
		}

		/// <summary>
		/// Subscribes with this test as subscriber and keeps the last T published, or null if none
		/// arrives. It also requires HandleWebRequest to return false for the link, which for
		/// calvefen links means the web view does not load them itself.
		/// </summary>
		T Received<T>(string url) where T : class
		{
			T received = null;
			_messaging.Subscribe<T>(this, m => received = m);
			Assert.False(_webView.HandleWebRequest(url));
			return received;
		}

		[Fact]
		public void PageRequestsReachTheirModules()
		{
			var serverList = Received<ShowServerListBridgeRequest>("calvefen://device/ServerList/ShowServerList");
			// A server list asked for by the page is shown with a back button.
			Assert.True(((ShowServerListModel)serverList.Model).ShowBackButton);

			var log = Received<RemoteConsoleLoggerBridgeRequest>("calvefen://device/RemoteConsoleLogger/Log?Message=hi");
			// The page's log text reaches the logger with the prefix "Browser console: ".
			Assert.Equal("Browser console: hi", ((RemoteConsoleLoggerModel)log.Model).Message);
			// Each handled request publishes one acknowledgment, so two requests give exactly two
			// scripts.
			Assert.Equal(new[] { "NativeBridge.acknowledgeRequest();", "NativeBridge.acknowledgeRequest();" }, _evaluated);
		}

		[Fact]
		public void OtherLinksAreRefusedAndStillAcknowledged()
		{
			// An ordinary http link returns true and publishes no acknowledgment, which is why the
			// count below is 3 and not 4.
			Assert.True(_webView.HandleWebRequest("http://127.0.0.1:5000/page"));
			var bridge = BridgeResolver.Resolve<INativeWebBridge>();
			// These three are refused: a non-calvefen scheme, a link missing its action, and an
			// unknown action. Each is still acknowledged, so the page is not left waiting.
			Assert.False(bridge.WebToNativeRequest("http://127.0.0.1:5000/ServerList/ShowServerList"));
			Assert.False(bridge.WebToNativeRequest("calvefen://device/ServerList"));
			Assert.False(bridge.WebToNativeRequest("calvefen://device/ServerList/Missing"));
			Assert.Equal(3, _evaluated.Count(js => js == "NativeBridge.acknowledgeRequest();"));
		}

		[Fact]
		public void InjectJavascriptEvaluatesEveryScriptOnce()
		{
			_webView.HandleWebRequest("calvefen://device/InjectJavascript");
			_webView.HandleWebRequest("calvefen://device/InjectJavascript");

			var scripts = _evaluated.Where(js => js != "NativeBridge.acknowledgeRequest();").ToList();
			// Two injection requests still give 8 scripts: NativeBridge.js first, then one per
			// module for the seven modules below. The second request evaluates nothing new.
			Assert.Equal(8, scripts.Count);
			Assert.StartsWith("// Bridge between the page and the app.", scripts[0]);
			foreach (var module in new[] { "Camera", "Keyboard", "PhotoLibrary", "RemoteConsoleLogger", "ServerList", "ServerOptions", "ViewPort" })
			{
				Assert.Single(scripts, js => js.Contains($"NativeBridge.module('{module}'"));
			}
		}

		[Fact]
		public void TakePictureCallsThePageWithTheEscapedPath()
		{
			// The web view is given the page address first; after that, exactly one script is
			// expected for the picture.
			_webView.ShouldHandleRequest("http://127.0.0.1:5000/");
			_messaging.Send(new TakePictureBridgeRequest { Model = new TakePictureModel { Url = "/sdcard/it's.jpg" } });

			// The single quote in the path is escaped with a backslash so that it stays inside the
			// single-quoted JavaScript string.
			Assert.Equal(@"NativeBridge.Camera.takePicture('/sdcard/it\'s.jpg');", _evaluated.Single());
		}

		[Fact]
		public void InjectedScriptsSendOneRequestAtATimeAndHearCallbacks()
		{
			// The page acknowledges its InjectJavascript request before NativeBridge.js replaces this.
			var page = new Engine().Execute("var window = this; window.location = { href: '' }; window.NativeBridge = { acknowledgeRequest: function () {} };");
			// Every captured script runs in the engine, so the injected scripts build NativeBridge
			// there and acknowledgments reach it.
			_messaging.Subscribe<EvaluateJavascriptBridgeRequest>(page, m => page.Execute(m.Javascript));
			_webView.HandleWebRequest("calvefen://device/InjectJavascript");
			string Location() => page.Evaluate("window.location.href").AsString();

			page.Execute("NativeBridge.Camera.on('takePicture', function (path) { window.picture = path; });");
			// The two calls are made back to back, yet only the first link shows in location. The
			// second is sent only after the first has been handled and acknowledged on the line
			// below.
			page.Execute("NativeBridge.ServerList.showServerList(); NativeBridge.RemoteConsoleLogger.log('a b');");
			Assert.Equal("calvefen://device/ServerList/ShowServerList", Location());

			Received<ShowServerListBridgeRequest>(Location());
			// The space in 'a b' is sent percent-encoded as %20 and decoded again by the app, as
			// the next assertion shows.
			Assert.Equal("calvefen://device/RemoteConsoleLogger/Log?Message=a%20b", Location());
			var log = Received<RemoteConsoleLoggerBridgeRequest>(Location());
			Assert.Equal("Browser console: a b", ((RemoteConsoleLoggerModel)log.Model).Message);

			_messaging.Send(new TakePictureBridgeRequest { Model = new TakePictureModel { Url = "x" } });
			// Sending TakePicture runs the callback that the page registered with Camera.on, which
			// stores the path.
			Assert.Equal("x", page.Evaluate("window.picture").AsString());
		}
	}
}
