/*
 * Each test drives the app through App, which runs the host in its own process and sends it one
 * typed action per line. The tests assert on the screen text the host prints after each action and
 * on logcat.txt under the storage root. BookmarksOutliveAQuit points two App processes in turn at
 * the same root, so the second one starts from what the first one saved. The other tests use one
 * process each.
 */
using System.IO;
using Xunit;

namespace ObviTec.Tests
{
	/// <summary>
	/// The app's jobs, done through MainActivity on the stand-in phone as a user does them.
	/// </summary>
	public class AppTests
	{
		/// <summary>
		/// CreateTempSubdirectory makes a new, uniquely named directory with the prefix "phone".
		/// xUnit builds a new instance of the class for each test, so every test gets its own phone
		/// storage.
		/// </summary>
		readonly string _storageRoot = Directory.CreateTempSubdirectory("phone").FullName;

		[Fact]
		public void StartsWithoutBookmarksOnTheBookmarksPageWhereBackIsSwallowed()
		{
			using (var app = new App(_storageRoot))
			{
				Assert.StartsWith("== Servers ==\n", app.Screen);
				Assert.Contains("I/CalvefenWebViewRenderer: WebView created.", app.Logcat);
				// On the bookmarks page, back leaves the Servers page showing instead of closing
				// the app.
				Assert.StartsWith("== Servers ==\n", app.Do("back"));
			}
		}

		[Fact]
		public void BookmarksAreAddedEditedAndDeletedThroughTheirSheet()
		{
			using (var app = new App(_storageRoot))
			{
				app.Do("tap AddButton");
				// With only a name typed, the Save button is shown as off.
				Assert.Contains("[SaveButton] Save (off)", app.Do("type NameEntry Local"));
				app.Do("type UrlEntry nowhere");
				// An address without a scheme such as "nowhere" raises a dialog, and it has to be
				// dismissed with choose Ok before typing goes on.
				Assert.Contains("dialog: Bookmark Error: Server address is invalid. [Ok]", app.Do("tap SaveButton"));
				app.Do("choose Ok");
				app.Do("type UrlEntry http://127.0.0.1:5999/");
				// Each list row reads "index: name | url", so the first bookmark is row 0.
				Assert.Contains("[BookmarkList] \n  0: Local | http://127.0.0.1:5999/\n", app.Do("tap SaveButton"));

				Assert.Contains("dialog: Local [Connect][Edit][Delete][Cancel]", app.Do("tap BookmarkList 0"));
				// Both Cancel and back close the bookmark's action dialog and leave the list
				// unchanged.
				Assert.DoesNotContain("dialog", app.Do("choose Cancel"));
				app.Do("tap BookmarkList 0");
				Assert.Contains("0: Local", app.Do("back"));
				Assert.DoesNotContain("dialog", app.Screen);
				app.Do("tap BookmarkList 0");
				Assert.Contains("[NameEntry] \"Local\"", app.Do("choose Edit"));
				app.Do("type NameEntry Renamed");
				Assert.Contains("0: Renamed | http://127.0.0.1:5999/\n", app.Do("tap SaveButton"));

				app.Do("tap BookmarkList 0");
				// Delete first asks for confirmation; Cancel there keeps the bookmark, and only a
				// second Delete removes it, leaving an empty list.
				Assert.Contains("dialog: Delete Server?: Renamed [Delete][Cancel]", app.Do("choose Delete"));
				Assert.Contains("0: Renamed", app.Do("choose Cancel"));
				app.Do("tap BookmarkList 0");
				app.Do("choose Delete");
				Assert.EndsWith("[BookmarkList] \n", app.Do("choose Delete"));
			}
		}

		[Fact]
		public void BookmarksOutliveAQuit()
		{
			// NotFoundServer answers 404, so a Connection Error at the second start shows that the
			// app tried to connect to the saved bookmark.
			using (var server = new NotFoundServer())
			{
				using (var app = new App(_storageRoot))
				{
					app.AddBookmark("Local", server.Url);
					Assert.Equal("The app is closed.", app.Do("quit"));
				}
				using (var app = new App(_storageRoot))
				{
					// The saved bookmark is the default, which the app connects to at start.
					Assert.Contains("0: Local | " + server.Url, app.Screen);
					Assert.Contains("dialog: Connection Error", app.Screen);
				}
			}
		}

		[Fact]
		public void PauseResumeAndQuitReachTheActivity()
		{
			using (var app = new App(_storageRoot))
			{
				app.Do("pause");
				app.Do("resume");
				Assert.Equal("The app is closed.", app.Do("quit"));
				// Joining with newlines makes Contains require these entries back to back. Pause
				// gives OnPause and OnStop, resume gives OnRestart, OnStart and OnResume, and quit
				// gives OnPause, OnStop and OnDestroy.
				Assert.Contains(string.Join("\n", "I/MainActivity.Lifecycle: OnPause", "I/MainActivity.Lifecycle: OnStop",
					"I/MainActivity.Lifecycle: OnRestart", "I/MainActivity.Lifecycle: OnStart", "I/MainActivity.Lifecycle: OnResume",
					"I/MainActivity.Lifecycle: OnPause", "I/MainActivity.Lifecycle: OnStop", "I/MainActivity.Lifecycle: OnDestroy"), app.Logcat);
			}
		}
	}
}
