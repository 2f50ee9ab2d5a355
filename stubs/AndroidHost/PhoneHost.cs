// Stand-in for the host's part of Android and no more: it starts the app's MainLauncher activity on
// the stand-in phone, prints the screen and takes typed lines for what a user does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android;
using Android.App;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace AndroidHost
{
	public class PhoneHost
	{
		public const string HELP = @"tap <id> [row]    tap a view, toolbar item or list row
type <id> <text>  type into a field
choose <button>   choose a dialog button
back | pause | resume | quit | rotate
script <js>       run a script in the web page, as its own buttons would
pick [file]       pick a photo for the pending picker, or none
touch <x> <y>     touch the camera preview
pinch <scale>     pinch the camera preview
wait <seconds>    let time pass";

		int _consoleShown;

		/// <summary>
		/// Boots the phone on the storage root and starts the app's MainLauncher activity.
		/// </summary>
		public void Start(string storageRoot, string appAssembly = "ObviTec.Droid")
		{
			Phone.Boot(storageRoot);
			var launcher = Assembly.Load(appAssembly).GetTypes()
				.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Phone.StartActivity(launcher);
			Phone.WaitIdle();
		}

		T OnMain<T>(Func<T> func)
		{
			var result = default(T);
			using (var done = new ManualResetEventSlim())
			{
				Phone.Post(() => { try { result = func(); } finally { done.Set(); } });
				done.Wait();
			}
			return result;
		}

		/// <summary>
		/// Does what the line says, waits for the app to settle and returns what it says back, if
		/// anything.
		/// </summary>
		public string Do(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			var rest = words.Length > 1 ? words[1] : "";
			string answer = null;
			switch (words.FirstOrDefault())
			{
				case "tap": answer = OnMain(() => Tap(rest)); break;
				case "type": answer = OnMain(() => Type(rest)); break;
				case "choose": answer = OnMain(() => Choose(rest)); break;
				case "back": Phone.KeyDown(Keycode.Back); break;
				case "pause": Phone.Pause(); break;
				case "resume": Phone.Resume(); break;
				case "quit": Phone.Quit(); break;
				case "rotate": Phone.Rotate(); break;
				case "script": answer = OnMain(() => Script(rest)); break;
				case "pick": answer = Pick(rest); break;
				case "touch": answer = OnMain(() => Touch(rest)); break;
				case "pinch": answer = OnMain(() => Pinch(rest)); break;
				case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
				default: answer = HELP; break;
			}
			Phone.WaitIdle();
			return answer;
		}

		static IEnumerable<Element> Elements(Element element)
		{
			if (element is VisualElement visual && !visual.IsVisible)
			{
				yield break;
			}
			yield return element;
			if (element is Page page)
			{
				foreach (var item in page.ToolbarItems)
				{
					yield return item;
				}
			}
			foreach (var child in ((IElementController)element).LogicalChildren.SelectMany(Elements))
			{
				yield return child;
			}
		}

		static Page CurrentPage => Platform.Current?.CurrentPage;

		static Element Find(string styleId)
		{
			return CurrentPage == null ? null : Elements(CurrentPage).FirstOrDefault(e => e.StyleId == styleId);
		}

		static List<Cell> Rows(ListView list)
		{
			return Enumerable.Range(0, list.TemplatedItems.Count).Select(i => list.TemplatedItems[i]).ToList();
		}

		string Tap(string rest)
		{
			var words = rest.Split(' ');
			var element = Find(words[0]);
			switch (element)
			{
				case Button button when button.IsEnabled:
					((IButtonController)button).SendClicked();
					return null;
				case ToolbarItem item when item.IsEnabled:
					((IMenuItemController)item).Activate();
					return null;
				case ListView list when words.Length > 1:
					var row = int.Parse(words[1]);
					list.NotifyRowTapped(row, Rows(list)[row]);
					return null;
				case null:
					return "No view " + words[0] + " on this screen.";
				default:
					return words[0] + " can't be tapped now.";
			}
		}

		string Type(string rest)
		{
			var words = rest.Split(new[] { ' ' }, 2);
			if (!(Find(words[0]) is Entry entry))
			{
				return "No field " + words[0] + " on this screen.";
			}
			entry.Text = words.Length > 1 ? words[1] : "";
			return null;
		}

		string Choose(string button)
		{
			var dialog = Platform.Current?.Dialog;
			if (dialog == null || !dialog.Buttons.Contains(button))
			{
				return "No dialog button " + button + ".";
			}
			dialog.Choose(button);
			return null;
		}

		static IEnumerable<AView> NativeViews(AView view)
		{
			return new[] { view }.Concat(view is ViewGroup group ? group.Children.SelectMany(NativeViews) : new AView[0]);
		}

		static T Shown<T>() where T : AView
		{
			return Phone.Activity == null ? null : Platform.Current?.ShownViews().SelectMany(NativeViews).OfType<T>().FirstOrDefault(v => v.IsShown);
		}

		string Script(string script)
		{
			var webView = Shown<Android.Webkit.WebView>();
			if (webView == null)
			{
				return "No web page on this screen.";
			}
			webView.EvaluateJavascript(script, null);
			return null;
		}

		string Pick(string path)
		{
			if (Phone.PendingActivityResult == null)
			{
				return "No picker is open.";
			}
			Phone.PickPhoto(string.IsNullOrWhiteSpace(path) ? null : path);
			return null;
		}

		static MotionEvent Event(MotionEventActions action, params float[] points)
		{
			return new MotionEvent(action, points.Where((p, i) => i % 2 == 0).ToArray(), points.Where((p, i) => i % 2 == 1).ToArray());
		}

		string Touch(string rest)
		{
			var surface = Shown<SurfaceView>();
			if (surface == null)
			{
				return "No camera preview on this screen.";
			}
			var xy = rest.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			surface.DispatchTouch(Event(MotionEventActions.Down, xy));
			surface.DispatchTouch(Event(MotionEventActions.Up, xy));
			return null;
		}

		/// <summary>
		/// Two fingers 200 pixels apart around the centre move to 200 x scale, in two steps.
		/// </summary>
		string Pinch(string rest)
		{
			var surface = Shown<SurfaceView>();
			if (surface == null)
			{
				return "No camera preview on this screen.";
			}
			var scale = float.Parse(rest, CultureInfo.InvariantCulture);
			float x = surface.Width / 2f, y = surface.Height / 2f;
			Func<float, float[]> fingers = span => new[] { x - span / 2, y, x + span / 2, y };
			surface.DispatchTouch(Event(MotionEventActions.Down, x - 100, y));
			surface.DispatchTouch(Event(MotionEventActions.PointerDown, fingers(200)));
			surface.DispatchTouch(Event(MotionEventActions.Move, fingers(200 + (200 * scale - 200) / 2)));
			surface.DispatchTouch(Event(MotionEventActions.Move, fingers(200 * scale)));
			surface.DispatchTouch(Event(MotionEventActions.PointerUp, fingers(200 * scale)));
			surface.DispatchTouch(Event(MotionEventActions.Up, x - 100 * scale, y));
			return null;
		}

		/// <summary>
		/// The page's title, its views by StyleId with their text or value, any dialog and the web
		/// page's console lines since the last screen.
		/// </summary>
		public string Screen()
		{
			if (Phone.Crash != null)
			{
				return "The app has stopped: " + Phone.Crash.GetType().Name + ": " + Phone.Crash.Message;
			}
			if (!Phone.IsRunning)
			{
				return "The app is closed.";
			}
			return OnMain(() =>
			{
				var screen = new StringBuilder();
				var page = CurrentPage;
				if (page == null)
				{
					return "(starting)";
				}
				screen.AppendFormat("== {0} =={1}\n", page.Title, page.Parent is NavigationPage navigation && navigation.RootPage != page && NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetHasBackButton(page) ? " (back button)" : "");
				foreach (var element in Elements(page).Where(e => e != page && !string.IsNullOrEmpty(e.StyleId)))
				{
					screen.AppendFormat("[{0}] {1}\n", element.StyleId, Describe(element));
				}
				var dialog = Platform.Current.Dialog;
				if (dialog != null)
				{
					screen.AppendFormat("dialog: {0}{1} {2}\n", dialog.Title, dialog.Message == null ? "" : ": " + dialog.Message, string.Concat(dialog.Buttons.Select(b => "[" + b + "]")));
				}
				var keyboard = Phone.Activity.Window.SoftInputMode;
				if (keyboard != SoftInput.StateUnspecified)
				{
					screen.AppendFormat("keyboard: {0} when an input takes focus\n", keyboard == SoftInput.StateVisible ? "shows" : "stays hidden");
				}
				if (Phone.PendingActivityResult != null)
				{
					screen.Append("picker: choose a photo (pick <file>)\n");
				}
				lock (Phone.WebConsole)
				{
					Phone.WebConsole.Skip(_consoleShown).ToList().ForEach(line => screen.AppendFormat("console: {0}\n", line));
					_consoleShown = Phone.WebConsole.Count;
				}
				return screen.ToString();
			});
		}

		static string Describe(Element element)
		{
			switch (element)
			{
				case Button button: return button.Text + (button.IsEnabled ? "" : " (off)");
				case ToolbarItem item: return item.Text + (item.IsEnabled ? "" : " (off)");
				case Entry entry: return "\"" + entry.Text + "\"";
				case Label label: return label.Text;
				case ListView list:
					return string.Concat(Rows(list).OfType<TextCell>().Select((cell, i) => string.Format("\n  {0}: {1} | {2}", i, cell.Text, cell.Detail)));
				case Xamarin.Forms.WebView _:
					var webView = Shown<Android.Webkit.WebView>();
					return webView?.Url;
				case ActivityIndicator indicator: return indicator.IsRunning ? "busy" : "";
				default: return "";
			}
		}
	}
}
