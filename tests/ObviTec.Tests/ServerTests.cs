/*
 * A server is started in-process on a free loopback port, with its settings passed as
 * "--Name=value" arguments. The tests connect to it by hand through a bookmark and check the
 * screen, the logcat and the server's Requests log. StartServer and Connect are internal so that
 * CameraTests can reuse them; each test uses its own temporary storage root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CyvaTroServer;
using Xunit;

namespace ObviTec.Tests
{
	/// <summary>
	/// Connecting to the server stand-in, and the bridge between its page and the app, through
	/// MainActivity on the stand-in phone.
	/// </summary>
	public class ServerTests
	{
		readonly string _storageRoot = Directory.CreateTempSubdirectory("phone").FullName;

		internal static async Task<Server> StartServer(params string[] settings)
		{
			// Each setting becomes a command-line argument for the server's configuration. For
			// example, "InfoDelaySeconds=3" becomes "--InfoDelaySeconds=3". Port is left unset, so
			// 0 picks a free port.
			var server = new Server(settings.Select(s => "--" + s).ToArray());
			await server.StartAsync();
			return server;
		}

		/// <summary>
		/// Returns as soon as Connect is chosen, so the screen may still be mid-connect, as
		/// CancelWhileConnecting shows.
		/// </summary>
		internal static App Connect(Server server, string storageRoot)
		{
			var app = new App(storageRoot);
			app.AddBookmark("Local", server.Url);
			app.Do("tap BookmarkList 0");
			app.Do("choose Connect");
			return app;
		}

		[Fact]
		public async Task ConnectsThenConnectsByItselfAtTheNextStart()
		{
			await using (var server = await StartServer())
			{
				using (var app = Connect(server, _storageRoot))
				{
					Assert.StartsWith("== CyvaTro Mobile ==\n", app.Screen);
					// Once connected, the web view sits at the server address with "#/", and the
					// page's hashchange handler logs "bridge ready".
					Assert.Contains("[WebView] " + server.Url + "#/\n", app.Screen);
					Assert.Contains("console: bridge ready", app.Screen);
					app.Do("quit");
				}
				// On a phone whose numbers take a decimal comma, the bridge version still has a point.
				using (var app = new App(_storageRoot, "--locale=de-DE"))
				{
					Assert.Contains("console: bridge ready", app.Screen);
					// Two api/info requests mean one connect by hand and one automatic connect at
					// the second start.
					Assert.Equal(2, server.Requests.Count(r => r.StartsWith("GET /api/info")));
				}
			}
		}

		[Theory]
		[InlineData("IsCalvefenServer=false", "Server is not an CyvaTro Mobile server.")]
		[InlineData("BridgeVersion=2.0", "Bidmark App is out of date. Please update to the latest version.")]
		[InlineData("VersionText=8.10.03 Build 50", "CyvaTro Mobile requires CyvaTro version 9.02.01")]
		[InlineData("PageFails=true", "net::")]
		public async Task ConnectErrorsEndOnTheBookmarksPageWithTheirCause(string setting, string cause)
		{
			await using (var server = await StartServer(setting))
			using (var app = Connect(server, _storageRoot))
			{
				Assert.StartsWith("== Servers ==\n", app.Screen);
				Assert.Contains("dialog: Connection Error: ", app.Screen);
				// The server address has to appear within the dialog's text.
				Assert.Contains(server.Url, app.Screen.Split("dialog:")[1]);
				Assert.Contains(cause, app.Screen);
			}
		}

		[Fact]
		public void ARefusedConnectionEndsWithAnAlert()
		{
			// The port is bound and released again, so nothing listens on it and connecting there
			// is refused.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)listener.LocalEndpoint).Port);
			listener.Stop();
			using (var app = new App(_storageRoot))
			{
				app.AddBookmark("Closed", url);
				app.Do("tap BookmarkList 0");
				Assert.Contains("dialog: Connection Error: Error connecting to the CALVEFEN server:\n" + url + "\nConnection refused", app.Do("choose Connect"));
			}
		}

		[Fact]
		public async Task CancelWhileConnectingReturnsToTheBookmarksWithoutAlert()
		{
			// api/info answers after 3 seconds, which leaves time to cancel while the Connecting
			// page shows.
			await using (var server = await StartServer("InfoDelaySeconds=3"))
			using (var app = Connect(server, _storageRoot))
			{
				Assert.StartsWith("== Connecting ==\n", app.Screen);
				app.Do("tap CancelButton");
				Assert.StartsWith("== Servers ==\n", app.Do("wait 3"));
				Assert.DoesNotContain("dialog", app.Screen);
				// The page at "/" is never requested, so cancelling stops connecting before the
				// page loads.
				Assert.DoesNotContain(server.Requests, r => r.StartsWith("GET / "));
			}
		}

		[Fact]
		public async Task APageThatNeverAsksForTheBridgeTimesOutAfter90Seconds()
		{
			await using (var server = await StartServer("PageAsksInjection=false"))
			using (var app = Connect(server, _storageRoot))
			{
				// The page never asks for the bridge. The app is still connecting after 85 seconds
				// and gives up by 91, on the 90-second limit in the test's name.
				Assert.StartsWith("== Connecting ==\n", app.Do("wait 85"));
				Assert.Contains("dialog: Connection Error: Unknown error connecting to server. [Ok]", app.Do("wait 6"));
				Assert.StartsWith("== Servers ==\n", app.Screen);
			}
		}

		[Fact]
		public async Task PageRequestsReachTheApp()
		{
			await using (var server = await StartServer())
			using (var app = Connect(server, _storageRoot))
			{
				app.Do("script NativeBridge.RemoteConsoleLogger.log('hi')");
				Assert.Contains("I/RemoteLogger: Browser console: hi", app.Logcat);
				// The keyboard calls switch between staying hidden on focus and showing on focus.
				Assert.Contains("keyboard: stays hidden when an input takes focus", app.Do("script NativeBridge.Keyboard.disableShowKeyboardOnFocus()"));
				Assert.Contains("keyboard: shows when an input takes focus", app.Do("script NativeBridge.Keyboard.showKeyboardOnFocus()"));

				app.Do("script NativeBridge.Camera.showCamera()");
				app.Do("tap ShutterButton");
				app.Do("tap ShutterButton");
				// Two shutter presses make one api/options request, so the options are kept
				// between pictures. After ServerOptions.invalidate the next picture fetches them
				// again, which makes two.
				Assert.Single(server.Requests, r => r.StartsWith("GET /api/options"));
				app.Do("tap DoneButton");
				app.Do("script NativeBridge.ServerOptions.invalidate()");
				app.Do("script NativeBridge.Camera.showCamera()");
				app.Do("tap ShutterButton");
				Assert.Equal(2, server.Requests.Count(r => r.StartsWith("GET /api/options")));
				app.Do("tap DoneButton");

				// A server list asked for by the page opens the Servers page with a back button.
				Assert.StartsWith("== Servers == (back button)\n", app.Do("script NativeBridge.ServerList.showServerList()"));
			}
		}

		[Fact]
		public async Task TheAppReachesThePage()
		{
			await using (var server = await StartServer())
			using (var app = Connect(server, _storageRoot))
			{
				// At connect the page hears a resize to 1080x1920. Rotating swaps this to
				// 1920x1080 and reports the orientation as landscape.
				Assert.Contains("console: ViewPort.resize(1080, 1920)", app.Screen);
				var rotated = app.Do("rotate");
				Assert.Contains("console: ViewPort.orientation(landscape)", rotated);
				Assert.Contains("console: ViewPort.resize(1920, 1080)", rotated);
				Assert.Contains("console: ViewPort.scroll()", app.Do("script window.scrollTo(0, 300)"));

				app.Do("script location.hash = '#/settings'");
				// BackButton and ForwardButton move through the web view's history between "#/"
				// and "#/settings".
				Assert.Contains("[WebView] " + server.Url + "#/\n", app.Do("tap BackButton"));
				Assert.Contains("[WebView] " + server.Url + "#/settings\n", app.Do("tap ForwardButton"));
			}
		}

		[Fact]
		public async Task ApiRequestsCarryTheWebViewsCookies()
		{
			await using (var server = await StartServer())
			using (var app = Connect(server, _storageRoot))
			{
				// Reconnecting to the same server sends api/info a second time, now after the page
				// at "/" has set its CyvaTroSession cookie.
				app.Do("tap ServersButton");
				app.Do("tap BookmarkList 0");
				app.Do("choose Connect");
				var infoRequests = server.Requests.Where(r => r.StartsWith("GET /api/info")).ToList();
				Assert.StartsWith("GET /api/info Cookie: TorroVelSession=", infoRequests[0]);
				// The second api/info request carries the CyvaTroSession cookie that the page set,
				// so the web view's cookies travel with the app's API requests.
				Assert.StartsWith("GET /api/info Cookie: CyvaTroSession=", infoRequests[1]);
			}
		}
	}
}
