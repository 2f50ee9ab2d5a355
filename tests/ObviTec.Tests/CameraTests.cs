/*
 * The camera and the photo library are exercised through an app already connected to a loopback
 * server, set up with ServerTests.StartServer and ServerTests.Connect. "script" lines run
 * JavaScript in the page, and the page's console output appears on the screen as "console:" lines,
 * one per bridge callback or image load. The host flags --no-camera and --camera-fails set the
 * phone's hardware for an App started without Connect.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace ObviTec.Tests
{
	/// <summary>
	/// The camera page and the photo library, asked for by the server's page, through MainActivity
	/// on the stand-in phone.
	/// </summary>
	public class CameraTests
	{
		readonly string _storageRoot = Directory.CreateTempSubdirectory("phone").FullName;

		[Fact]
		public async Task ShowCameraOpensTheCameraPageOrSaysWhyNot()
		{
			await using (var server = await ServerTests.StartServer())
			{
				using (var app = ServerTests.Connect(server, _storageRoot))
				{
					Assert.StartsWith("== Camera ==\n", app.Do("script NativeBridge.Camera.showCamera()"));
				}
				// These apps reuse the storage root where Connect saved the bookmark, so at start
				// they connect to the server by themselves.
				using (var app = new App(_storageRoot, "--no-camera"))
				{
					Assert.Contains("dialog: Camera Error: No video device detected. [Ok]", app.Do("script NativeBridge.Camera.showCamera()"));
				}
				using (var app = new App(_storageRoot, "--camera-fails"))
				{
					var page = app.Do("script NativeBridge.Camera.showCamera()");
					Assert.StartsWith("== Camera ==\n", page);
					Assert.Contains("dialog: Camera Error: Fail to connect to camera service [Ok]", page);
					// After a failed open, Ok goes back to the web page, and asking again shows
					// the error while staying on the web page.
					Assert.StartsWith("== CyvaTro Mobile ==\n", app.Do("choose Ok"));
					var again = app.Do("script NativeBridge.Camera.showCamera()");
					Assert.StartsWith("== CyvaTro Mobile ==\n", again);
					Assert.Contains("dialog: Camera Error: Fail to connect to camera service [Ok]", again);
				}
			}
		}

		[Theory]
		[InlineData("", "1024x768")]
		[InlineData("CameraWidth=800 CameraHeight=600", "800x600")]
		public async Task TheShutterHandsASizedJpegToThePage(string options, string size)
		{
			await using (var server = await ServerTests.StartServer(options.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
			using (var app = ServerTests.Connect(server, _storageRoot))
			{
				app.Do("script NativeBridge.Camera.showCamera()");
				var screen = app.Do("tap ShutterButton");
				// The picture's path is taken from the console line that the page writes for
				// Camera.takePicture.
				var path = Regex.Match(screen, @"console: Camera\.takePicture\((.*)\)").Groups[1].Value;
				Assert.StartsWith(Path.Combine(_storageRoot, "sdcard", "Pictures"), path);
				// A JPEG file begins with the bytes FF D8.
				Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path).Take(2));
				Assert.Contains("console: image " + size, screen);
				// The page loads the picture through its NativeHttp link, and the app answers that
				// itself, so the request never reaches the server.
				Assert.DoesNotContain(server.Requests, r => r.Contains("NativeHttp"));
			}
		}

		[Fact]
		public async Task TheCameraPageSetsFlashZoomAndFocusAndIsLeft()
		{
			await using (var server = await ServerTests.StartServer())
			using (var app = ServerTests.Connect(server, _storageRoot))
			{
				// Each tap moves the flash one step: OFF to AUTO to ON and back to OFF.
				Assert.Contains("[FlashButton] FLASH_OFF", app.Do("script NativeBridge.Camera.showCamera()"));
				Assert.Contains("[FlashButton] FLASH_AUTO", app.Do("tap FlashButton"));
				Assert.Contains("[FlashButton] FLASH_ON", app.Do("tap FlashButton"));
				Assert.Contains("[FlashButton] FLASH_OFF", app.Do("tap FlashButton"));

				Assert.Contains("[ZoomTooltip] x4.0", app.Do("tap ZoomMaxButton"));
				// The zoom tooltip is gone 3.5 seconds after the last zoom change.
				Assert.DoesNotContain("ZoomTooltip", app.Do("wait 3.5"));
				Assert.Contains("[ZoomTooltip] x1.0", app.Do("tap ZoomMinButton"));
				Assert.Contains("[ZoomTooltip] x2.5", app.Do("pinch 2"));
				// 540,960 is the middle of the 1080x1920 view that ViewPort.resize reports.
				app.Do("touch 540 960");
				Assert.Contains("I/MediaActionSound: FocusComplete", app.Logcat);

				Assert.StartsWith("== CyvaTro Mobile ==\n", app.Do("tap DoneButton"));
				// The page shows the camera and closes it 500 ms later, so after waiting one
				// second the web page is back.
				app.Do("script setTimeout(function () { NativeBridge.Camera.closeCamera(); }, 500); NativeBridge.Camera.showCamera();");
				Assert.StartsWith("== CyvaTro Mobile ==\n", app.Do("wait 1"));
			}
		}

		[Fact]
		public async Task PauseAndResumeStopAndRestartTheCameraSession()
		{
			await using (var server = await ServerTests.StartServer())
			using (var app = ServerTests.Connect(server, _storageRoot))
			{
				app.Do("script NativeBridge.Camera.showCamera()");
				app.Do("pause");
				app.Do("resume");
				// OnPause has to be followed directly by a camera Disconnect, and OnResume
				// directly by a new Connect. The shutter still working afterwards shows that the
				// session is live again.
				Assert.Matches(@"CameraService: Connect[\s\S]*Lifecycle: OnPause\nI/CameraService: Disconnect[\s\S]*Lifecycle: OnResume\nI/CameraService: Connect", app.Logcat);
				Assert.Contains("console: Camera.takePicture(", app.Do("tap ShutterButton"));
			}
		}

		[Fact]
		public async Task AChosenPhotoReachesThePageOnceAfterReconnecting()
		{
			var photo = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", "icon_launcher.png");
			await using (var server = await ServerTests.StartServer())
			using (var app = ServerTests.Connect(server, _storageRoot))
			{
				Assert.Contains("picker: choose a photo", app.Do("script NativeBridge.PhotoLibrary.show()"));
				var screen = app.Do("pick " + photo);
				// The picked photo reaches the page as a content URI numbered 1, and it loads as a
				// 1x1 image.
				Assert.Contains("console: PhotoLibrary.photoSelected(content://media/external/images/media/1)\nconsole: image 1x1\n", screen);
				// A photo since deleted from the gallery no longer loads, and the app goes on.
				File.Delete(Path.Combine(_storageRoot, "content", "media", "external", "images", "media", "1"));
				Assert.Contains("console: Failed to load resource", app.Do("script NativeBridge.PhotoLibrary.photoSelected('content://media/external/images/media/1')"));

				// Connecting again to the same bookmark from the Servers page must not add a
				// second photoSelected listener: one pick gives exactly one call.
				app.Do("tap ServersButton");
				app.Do("tap BookmarkList 0");
				app.Do("choose Connect");
				app.Do("script NativeBridge.PhotoLibrary.show()");
				screen = app.Do("pick " + photo);
				Assert.Single(Regex.Matches(screen, "PhotoLibrary.photoSelected"));
			}
		}
	}
}
