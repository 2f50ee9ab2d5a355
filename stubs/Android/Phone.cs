// Stand-in for the phone itself, which can't be had here: its one main thread (with the
// SynchronizationContext that posts and awaits return to), one storage root for the app's own files,
// external storage, the media store and content links, its log, its network and camera, and the
// system's side of an activity: lifecycle, key events and activity results. The host and the tests
// drive it; the app only ever sees the Android members in the other files.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android
{
	public static class Phone
	{
		static BlockingCollection<Action> _queue;
		static Thread _mainThread;
		static int _queued, _operations, _work;
		static DateTime _lastRun;
		static readonly List<ISurfaceHolderCallbackSource> _surfaces = new List<ISurfaceHolderCallbackSource>();

		public static string StorageRoot { get; private set; }
		public static bool HasCamera { get; set; } = true;
		public static bool CameraFails { get; set; }
		public static bool NetworkConnected { get; set; } = true;
		public static int ScreenWidth { get; set; } = 1080;
		public static int ScreenHeight { get; set; } = 1920;

		/// <summary>
		/// What the app threw on the main thread: the app has stopped, as it would on a phone.
		/// </summary>
		public static Exception Crash { get; private set; }
		public static Activity Activity { get; private set; }
		public static bool IsRunning => Activity != null && !Activity.IsFinishing;
		public static View FocusedView { get; internal set; }
		public static (Intent Intent, int RequestCode)? PendingActivityResult { get; private set; }
		public static List<string> Logcat { get; } = new List<string>();
		public static List<string> WebConsole { get; } = new List<string>();

		public static string AppHomeDirectory => Path.Combine(StorageRoot, "app");
		public static string ExternalStorageDirectory => Path.Combine(StorageRoot, "sdcard");
		public static string ContentDirectory => Path.Combine(StorageRoot, "content");

		/// <summary>
		/// Starts the phone on a storage root that keeps its files from one start to the next.
		/// </summary>
		public static void Boot(string storageRoot)
		{
			StorageRoot = Path.GetFullPath(storageRoot);
			// As on Android, the app's personal folder is its private files directory: .NET takes it
			// from HOME (HOME/Documents) and from the XDG settings under it.
			Directory.CreateDirectory(Path.Combine(AppHomeDirectory, "Documents"));
			Directory.CreateDirectory(ExternalStorageDirectory);
			Directory.CreateDirectory(ContentDirectory);
			Environment.SetEnvironmentVariable("HOME", AppHomeDirectory);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AppHomeDirectory, ".config"));

			_queue = new BlockingCollection<Action>();
			_mainThread = new Thread(RunMainThread) { IsBackground = true, Name = "main" };
			_mainThread.Start();
		}

		static void RunMainThread()
		{
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
			foreach (var action in _queue.GetConsumingEnumerable())
			{
				try
				{
					if (Crash == null)
					{
						action();
					}
				}
				catch (Exception e)
				{
					Crash = e;
					Log("E", "AndroidRuntime", "FATAL EXCEPTION: main " + e);
				}
				finally
				{
					_lastRun = DateTime.UtcNow;
					Interlocked.Decrement(ref _queued);
				}
			}
		}

		public static bool IsMainThread => Thread.CurrentThread == _mainThread;

		public static void Post(Action action)
		{
			Interlocked.Increment(ref _queued);
			_queue.Add(action);
		}

		/// <summary>
		/// Work the phone does off the main thread, such as a page load, counts as busy.
		/// </summary>
		internal static void BeginWork() => Interlocked.Increment(ref _work);
		internal static void EndWork() => Interlocked.Decrement(ref _work);

		/// <summary>
		/// Waits until the main thread has nothing to do and no load or async call is running,
		/// or only calls waiting for the user, or calls that have kept the main thread quiet for a
		/// second, as a slow server does; false when that takes longer than the timeout.
		/// </summary>
		public static bool WaitIdle(int timeoutMilliseconds = 30000)
		{
			var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
			var quiet = 0;
			while (DateTime.UtcNow < deadline)
			{
				var waitingForUser = Xamarin.Forms.Platform.Android.Platform.Current?.Dialog != null || PendingActivityResult != null;
				var waitingForCall = DateTime.UtcNow - _lastRun > TimeSpan.FromSeconds(1);
				var busy = _queued > 0 || _work > 0 || (_operations > 0 && !waitingForUser && !waitingForCall);
				quiet = busy && Crash == null ? 0 : quiet + 1;
				if (quiet == 3)
				{
					return true;
				}
				Thread.Sleep(20);
			}
			return false;
		}

		internal static void Log(string level, string tag, string message)
		{
			var line = string.Format("{0}/{1}: {2}", level, tag, message);
			lock (Logcat)
			{
				Logcat.Add(line);
			}
			File.AppendAllText(Path.Combine(StorageRoot, "logcat.txt"), line + Environment.NewLine);
		}

		// ---- The system's side of the activity ----

		public static void StartActivity(Type activityType)
		{
			Post(() =>
			{
				Activity = (Activity)System.Activator.CreateInstance(activityType);
				Activity.PerformCreate();
				ToForeground(Activity);
			});
		}

		/// <summary>
		/// The user leaves the app, as with the home key.
		/// </summary>
		public static void Pause()
		{
			Post(() => ToBackground(Activity));
		}

		public static void Resume()
		{
			Post(() =>
			{
				Activity.PerformRestart();
				ToForeground(Activity);
			});
		}

		/// <summary>
		/// Started, then resumed; a result for the activity arrives in between, as on Android.
		/// </summary>
		static void ToForeground(Activity activity, Action afterStart = null)
		{
			activity.PerformStart();
			afterStart?.Invoke();
			activity.PerformResume();
			CreateSurfaces();
		}

		static void ToBackground(Activity activity)
		{
			activity.PerformPause();
			DestroySurfaces();
			activity.PerformStop();
		}

		/// <summary>
		/// The phone is turned a quarter: the screen's sides swap and the activity, which handles
		/// orientation changes itself, hears the new configuration.
		/// </summary>
		public static void Rotate()
		{
			Post(() =>
			{
				(ScreenWidth, ScreenHeight) = (ScreenHeight, ScreenWidth);
				Activity.OnConfigurationChanged(new Android.Content.Res.Configuration
				{
					Orientation = ScreenWidth > ScreenHeight ? Android.Content.Res.Orientation.Landscape : Android.Content.Res.Orientation.Portrait
				});
			});
		}

		/// <summary>
		/// An open dialog is a window of its own: the back key closes it and never reaches the
		/// activity.
		/// </summary>
		public static void KeyDown(Keycode keyCode)
		{
			Post(() =>
			{
				var dialog = Xamarin.Forms.Platform.Android.Platform.Current?.Dialog;
				if (dialog != null && keyCode == Keycode.Back)
				{
					dialog.Choose(null);
					return;
				}
				Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, keyCode));
			});
		}

		/// <summary>
		/// The user closes the app: it finishes as it would after the last back key.
		/// </summary>
		public static void Quit()
		{
			Post(() => Activity.Finish());
		}

		internal static void Finished(Activity activity)
		{
			ToBackground(activity);
			activity.PerformDestroy();
		}

		internal static void StartActivityForResult(Activity activity, Intent intent, int requestCode)
		{
			PendingActivityResult = (intent, requestCode);
			Post(() => ToBackground(activity));
		}

		/// <summary>
		/// Answers the pending picker with a photo, copied into the media store, or with none.
		/// </summary>
		public static void PickPhoto(string path)
		{
			var pending = PendingActivityResult.Value;
			PendingActivityResult = null;
			Intent data = null;
			if (path != null)
			{
				var uri = Android.Provider.MediaStore.Images.Media.InsertImage(Activity.ContentResolver, path, Path.GetFileName(path), null);
				data = new Intent { Data = Android.Net.Uri.Parse(uri) };
			}
			Post(() =>
			{
				Activity.PerformRestart();
				ToForeground(Activity, () => Activity.PerformActivityResult(pending.RequestCode, path == null ? Result.Canceled : Result.Ok, data));
			});
		}

		// ---- Surfaces live while their view is shown and the activity runs ----

		internal static void AddSurface(ISurfaceHolderCallbackSource surface)
		{
			_surfaces.Add(surface);
			if (Activity != null && Activity.IsResumed)
			{
				surface.Create();
			}
		}

		internal static void RemoveSurface(ISurfaceHolderCallbackSource surface)
		{
			if (_surfaces.Remove(surface))
			{
				surface.Destroy();
			}
		}

		static void CreateSurfaces() => _surfaces.ForEach(s => s.Create());
		static void DestroySurfaces() => _surfaces.ForEach(s => s.Destroy());

		class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsMainThread)
				{
					d(state);
					return;
				}
				using (var done = new ManualResetEventSlim())
				{
					Phone.Post(() => { try { d(state); } finally { done.Set(); } });
					done.Wait();
				}
			}

			public override void OperationStarted() => Interlocked.Increment(ref _operations);
			public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
			public override SynchronizationContext CreateCopy() => this;
		}
	}

	/// <summary>
	/// A surface view's surface, which the phone creates and destroys with the activity.
	/// </summary>
	internal interface ISurfaceHolderCallbackSource
	{
		void Create();
		void Destroy();
	}
}
