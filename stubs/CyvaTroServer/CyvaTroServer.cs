// Stand-in for the CyvaTro Mobile server, which can't be had here: it answers GET api/info and
// GET api/options from its settings, takes POST api/log/info/, and serves the web app's page, whose
// script asks calvefen://device/InjectJavascript while at #/native and then writes the bridge's
// callbacks to its console. It binds to loopback on the port given at start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CyvaTroServer
{
	public class Server : IAsyncDisposable
	{
		const string PAGE = @"<html><head><title>CyvaTro Mobile</title></head><body><script>
// The app acknowledges the injection request too, before NativeBridge.js is there.
window.NativeBridge = { acknowledgeRequest: function () {} };
window.onhashchange = function () {
	if (location.hash !== '#/' || window.listening) {
		return;
	}
	window.listening = true;
	console.log('bridge ready');
	// A picture or photo the app hands over is shown through the app's NativeHttp link.
	var show = function (url) {
		var image = new Image();
		image.onload = function () { console.log('image ' + image.width + 'x' + image.height); };
		image.onerror = function () { console.log('image failed'); };
		image.src = 'NativeHttp?assetUrl=' + encodeURIComponent(url);
	};
	NativeBridge.Camera.on('takePicture', show);
	NativeBridge.PhotoLibrary.on('photoSelected', show);
	[['Camera', 'takePicture'], ['PhotoLibrary', 'photoSelected'], ['RemoteConsoleLogger', 'useRemoteLogger'],
		['ViewPort', 'scroll'], ['ViewPort', 'resize'], ['ViewPort', 'orientation']].forEach(function (callback) {
		NativeBridge[callback[0]].on(callback[1], function () {
			console.log(callback[0] + '.' + callback[1] + '(' + Array.prototype.join.call(arguments, ', ') + ')');
		});
	});
};
if (location.hash === '#/native' && ASKS_INJECTION) {
	location.href = 'calvefen://device/InjectJavascript';
}
</script></body></html>";

		readonly WebApplication _app;

		/// <summary>
		/// Each request as "METHOD path Cookie: header", in order.
		/// </summary>
		public List<string> Requests { get; } = new List<string>();
		public string Url => _app.Urls.First() + "/";

		/// <summary>
		/// Settings: Port (0 picks a free one), BridgeVersion, AfVersion, VersionText,
		/// IsCalvefenServer, CameraWidth and CameraHeight (api/options), InfoDelaySeconds,
		/// PageFails (the page's connection is dropped), PageAsksInjection.
		/// </summary>
		public Server(string[] args)
		{
			var builder = WebApplication.CreateSlimBuilder(args);
			var settings = builder.Configuration;
			builder.WebHost.UseUrls("http://127.0.0.1:" + settings.GetValue("Port", 0));
			builder.Logging.ClearProviders();
			_app = builder.Build();

			_app.Use(async (context, next) =>
			{
				var request = string.Format("{0} {1} Cookie: {2}", context.Request.Method, context.Request.Path, context.Request.Headers.Cookie);
				lock (Requests)
				{
					Requests.Add(request);
				}
				Console.WriteLine(request);
				await next();
			});

			_app.MapGet("/api/info", async () =>
			{
				await Task.Delay(TimeSpan.FromSeconds(settings.GetValue("InfoDelaySeconds", 0.0)));
				return Results.Json(new Dictionary<string, object>
				{
					{ "CalvefenBridgeVersion", settings.GetValue("BridgeVersion", 1.0m) },
					{ "AfVersion", settings.GetValue("AfVersion", 9.0201m) },
					{ "AfVersionText", settings.GetValue("VersionText", "9.02.01 Build 120") },
					{ "IsCalvefenServer", settings.GetValue("IsCalvefenServer", true) }
				});
			});

			_app.MapGet("/api/options", () => Results.Json(new Dictionary<string, object>
			{
				{ "CalvefenCameraWidth", settings.GetValue("CameraWidth", 0) },
				{ "CalvefenCameraHeight", settings.GetValue("CameraHeight", 0) }
			}));

			_app.MapPost("/api/log/info/", async (HttpContext context) =>
			{
				var message = await context.Request.ReadFromJsonAsync<Dictionary<string, string>>();
				Console.WriteLine("log {0}: {1}", message.GetValueOrDefault("Device"), message.GetValueOrDefault("Message"));
				return Results.Json(new Dictionary<string, object>());
			});

			_app.MapGet("/", (HttpContext context) =>
			{
				if (settings.GetValue("PageFails", false))
				{
					context.Abort();
					return Results.Empty;
				}
				if (!context.Request.Cookies.ContainsKey("CyvaTroSession"))
				{
					context.Response.Cookies.Append("CyvaTroSession", Guid.NewGuid().ToString("N"));
				}
				return Results.Content(PAGE.Replace("ASKS_INJECTION", settings.GetValue("PageAsksInjection", true) ? "true" : "false"), "text/html");
			});
		}

		public Task StartAsync() => _app.StartAsync();

		public ValueTask DisposeAsync() => _app.DisposeAsync();

		public static async Task Main(string[] args)
		{
			await using (var server = new Server(args))
			{
				await server.StartAsync();
				Console.WriteLine("CyvaTro Mobile server stand-in at " + server.Url);
				await server._app.WaitForShutdownAsync();
			}
		}
	}
}
