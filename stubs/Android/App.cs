// Stand-in for Xamarin.Android's Android.App, Android.Content, Android.OS, Android.Util,
// Android.Runtime, Android.Net, Android.Database, Android.Provider and Android.Media members that
// the app calls. The system's side of each call is in Phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Views;

namespace Android.Runtime
{
	/// <summary>
	/// -
	/// </summary>
	public interface IJavaObject
	{
	}

	public static class JavaObjectExtensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			return (TResult)instance;
		}
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1
	}

	public class Application : Context
	{
		/// <summary>
		/// The application context of the running app, set when its first activity starts.
		/// </summary>
		public static Context Context { get; internal set; }

		internal Application(Assembly appAssembly) : base(appAssembly)
		{
		}
	}

	public class Activity : Context
	{
		public Activity() : base(null)
		{
			Application.Context = Application.Context ?? new Application(GetType().Assembly);
		}

		internal override Assembly AppAssembly => GetType().Assembly;
		public Window Window { get; } = new Window();
		public bool IsFinishing { get; private set; }
		internal bool IsResumed { get; private set; }
		internal int Theme { get; private set; }

		public void SetTheme(int resid) => Theme = resid;

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		/// <summary>
		/// Back finishes the activity unless a subclass handles it.
		/// </summary>
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				OnBackPressed();
				return true;
			}
			return false;
		}

		public virtual void OnBackPressed() => Finish();

		public virtual void OnConfigurationChanged(Configuration newConfig) { }

		public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivityForResult(this, intent, requestCode);

		public void Finish()
		{
			if (IsFinishing)
			{
				return;
			}
			IsFinishing = true;
			Phone.Post(() => Phone.Finished(this));
		}

		internal void PerformCreate() => OnCreate(null);
		internal void PerformStart() => OnStart();
		internal void PerformRestart() => OnRestart();
		internal void PerformResume() { OnResume(); IsResumed = true; }
		internal void PerformPause() { IsResumed = false; OnPause(); }
		internal void PerformStop() => OnStop();
		internal void PerformDestroy() => OnDestroy();
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

		/// <summary>
		/// A key goes to the focused view first, then to the activity.
		/// </summary>
		internal bool DispatchKeyEvent(KeyEvent e)
		{
			var focused = Phone.FocusedView;
			if (focused != null && focused.IsShown && focused.DispatchKeyPress(e))
			{
				return true;
			}
			return OnKeyDown(e.KeyCode, e);
		}
	}
}

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string WindowService = "window";
		public const string AudioService = "audio";
		public const string ConnectivityService = "connectivity";

		readonly Assembly _appAssembly;

		internal Context(Assembly appAssembly)
		{
			_appAssembly = appAssembly;
		}

		internal virtual Assembly AppAssembly => _appAssembly;
		public Context ApplicationContext => App.Application.Context;
		public Resources Resources => new Resources(AppAssembly);
		public PackageManager PackageManager => new PackageManager();
		public ContentResolver ContentResolver => new ContentResolver();

		public Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case WindowService: return new WindowManager();
				case AudioService: return new Media.AudioManager();
				case ConnectivityService: return new Net.ConnectivityManager();
				default: return null;
			}
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionPick = "android.intent.action.PICK";

		public Intent()
		{
		}

		public Intent(string action, Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; set; }
		public Net.Uri Data { get; set; }
	}

	/// <summary>
	/// A content link content://authority/path is the file content/authority/path under the
	/// storage root; the media store answers the "_data" column with that file's path.
	/// </summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal static string FilePath(Net.Uri uri)
		{
			return Path.Combine(Phone.ContentDirectory, uri.ToString().Substring("content://".Length));
		}

		public Stream OpenInputStream(Net.Uri uri)
		{
			var path = FilePath(uri);
			if (uri.Scheme != "content" || !File.Exists(path))
			{
				throw new Java.IO.FileNotFoundException("No content provider: " + uri);
			}
			return File.OpenRead(path);
		}

		/// <summary>
		/// The projection, selection, arguments and sort order are ignored in this stub, unlike
		/// Android's content resolver, which applies them to the query.
		/// </summary>
		public ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			var path = FilePath(uri);
			return new Cursor(File.Exists(path) ? new[] { path } : new string[0]);
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024
	}

	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCamera = "android.hardware.camera";

		/// <summary>
		/// Only the camera feature can be true in this stub; any other feature name gives false,
		/// unlike Android, which reports each feature the device has.
		/// </summary>
		public bool HasSystemFeature(string name) => name == FeatureCamera && Phone.HasCamera;
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// The app's resources: ids from its Resource class, values from Resources/values.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		readonly Assembly _appAssembly;

		internal Resources(Assembly appAssembly)
		{
			_appAssembly = appAssembly;
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}

		public string GetString(int id)
		{
			var name = _appAssembly.GetTypes().Where(t => t.FullName.EndsWith(".Resource+String"))
				.SelectMany(t => t.GetFields()).FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml");
			var value = name == null || !File.Exists(file) ? null
				: XDocument.Load(file).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value;
			if (value == null)
			{
				throw new NotFoundException(string.Format("String resource ID #0x{0:x}", id));
			}
			return value;
		}
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; }
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	public enum BuildVersionCodes
	{
		Kitkat = 19,
		P = 28
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// The SDK level is fixed at P in this stub, unlike Android, which reports the device's
			/// own level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
			/// <summary>
			/// The release is always "9" here, so AndroidDevice.OSVersion gives 9.0 in this stub,
			/// unlike a device, which reports its own release.
			/// </summary>
			public static string Release => "9";
		}
	}

	public static class Environment
	{
		public static string DirectoryPictures => "Pictures";

		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Phone.ExternalStorageDirectory);

		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
	}
}

namespace Android.Util
{
	/// <summary>
	/// The phone's log, kept in memory and in logcat.txt under the storage root.
	/// </summary>
	public static class Log
	{
		/// <summary>
		/// Returns 0 in this stub, unlike Android's Log, which returns the number of bytes written.
		/// </summary>
		public static int Info(string tag, string msg)
		{
			Phone.Log("I", tag, msg);
			return 0;
		}

		public static int Info(string tag, string format, params object[] args) => Info(tag, string.Format(format, args));

		public static int Error(string tag, string format, params object[] args)
		{
			Phone.Log("E", tag, string.Format(format, args));
			return 0;
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _text;

		Uri(string text)
		{
			_text = text;
		}

		/// <summary>
		/// Null for a plain path, which has no scheme.
		/// </summary>
		public string Scheme
		{
			get
			{
				var colon = _text.IndexOf(':');
				var scheme = colon > 0 ? _text.Substring(0, colon) : null;
				return scheme != null && char.IsLetter(scheme[0]) && scheme.All(c => char.IsLetterOrDigit(c) || "+-.".Contains(c)) ? scheme : null;
			}
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => _text;
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>
		/// Null while the phone has no network.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo => Phone.NetworkConnected ? new NetworkInfo() : null;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => Phone.NetworkConnected;
	}
}

namespace Android.Database
{
	public interface ICursor : Runtime.IJavaObject
	{
		bool MoveToNext();
		int GetColumnIndex(string columnName);
		string GetString(int columnIndex);
		void Close();
	}

	/// <summary>
	/// Rows of the media store's one "_data" column: the file of each image.
	/// </summary>
	internal class Cursor : Java.Lang.Object, ICursor
	{
		readonly string[] _paths;
		int _row = -1;

		public Cursor(string[] paths)
		{
			_paths = paths;
		}

		public bool MoveToNext() => ++_row < _paths.Length;
		public int GetColumnIndex(string columnName) => columnName == "_data" ? 0 : -1;
		public string GetString(int columnIndex) => columnIndex == 0 ? _paths[_row] : null;
		public void Close() { }
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public static class Images
		{
			public static class Media
			{
				public static Net.Uri ExternalContentUri => Net.Uri.Parse("content://media/external/images/media");

				/// <summary>
				/// Copies the image into the media store and returns its content link.
				/// </summary>
				public static string InsertImage(ContentResolver cr, string imagePath, string name, string description)
				{
					var directory = ContentResolver.FilePath(ExternalContentUri);
					Directory.CreateDirectory(directory);
					var id = Directory.GetFiles(directory).Length + 1;
					File.Copy(imagePath, Path.Combine(directory, id.ToString()));
					return ExternalContentUri + "/" + id;
				}
			}
		}
	}
}

namespace Android.Media
{
	public class ExifInterface : Java.Lang.Object
	{
		readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

		/// <summary>
		/// The file name is ignored and no tags are read in this stub, unlike Android, which reads
		/// the file's EXIF tags when it is constructed.
		/// </summary>
		public ExifInterface(string filename)
		{
		}

		public void SetAttribute(string tag, string value) => _attributes[tag] = value;

		/// <summary>
		/// The stand-in camera's JPEG files carry no EXIF block, so nothing is written back.
		/// </summary>
		public void SaveAttributes()
		{
		}
	}

	public enum RingerMode
	{
		Silent = 0,
		Vibrate = 1,
		Normal = 2
	}

	public class AudioManager : Java.Lang.Object
	{
		/// <summary>
		/// Always Normal in this stub, unlike Android, which reports the ringer mode the user has
		/// set.
		/// </summary>
		public RingerMode RingerMode => RingerMode.Normal;
	}

	public enum MediaActionSoundType
	{
		ShutterClick = 0,
		FocusComplete = 1
	}

	/// <summary>
	/// A sound the phone plays is written to its log.
	/// </summary>
	public class MediaActionSound : Java.Lang.Object
	{
		public void Play(MediaActionSoundType soundName) => Util.Log.Info("MediaActionSound", soundName.ToString());
	}
}
