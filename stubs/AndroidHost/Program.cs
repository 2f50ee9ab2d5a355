// Stand-in for the host: starts the app on the stand-in phone, then reads one action a line from
// standard input and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var host = new PhoneHost();
			// The phone's hardware: --no-camera, or a camera that fails to open with --camera-fails.
			Android.Phone.HasCamera = !args.Contains("--no-camera");
			Android.Phone.CameraFails = args.Contains("--camera-fails");
			// The phone's language, such as --locale=de-DE, whose numbers take a decimal comma.
			var locale = args.FirstOrDefault(a => a.StartsWith("--locale="));
			if (locale != null)
			{
				CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(locale.Substring("--locale=".Length));
			}
			host.Start(args.FirstOrDefault(a => !a.StartsWith("--")) ?? "phone");
			Console.Write(host.Screen() + "> ");
			string line;
			while (Android.Phone.IsRunning && Android.Phone.Crash == null && (line = Console.ReadLine()) != null)
			{
				var answer = host.Do(line);
				Console.Write((answer == null ? "" : answer + "\n") + host.Screen() + "> ");
			}
			Console.WriteLine();
			return Android.Phone.Crash == null ? 0 : 1;
		}
	}
}
