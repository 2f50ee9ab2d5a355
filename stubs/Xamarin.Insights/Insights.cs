// Stand-in for the Xamarin.Insights crash-report service, which can't be had here: the members the
// app calls, writing each report to standard error. Nothing is sent anywhere.
using System;
using System.Collections;

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error,
			Critical
		}

		/// <summary>
		/// The real service takes the Android application context; any object is accepted here.
		/// </summary>
		public static void Initialize(string apiKey, object appContext)
		{
			Console.Error.WriteLine("Insights: initialized");
		}

		public static void Report(Exception exception = null, Severity warningLevel = Severity.Warning)
		{
			Console.Error.WriteLine("Insights {0}: {1}", warningLevel, exception);
		}

		public static void Report(Exception exception, IDictionary extraData, Severity warningLevel = Severity.Warning)
		{
			Report(exception, warningLevel);
			foreach (DictionaryEntry entry in extraData)
			{
				Console.Error.WriteLine("  {0} = {1}", entry.Key, entry.Value);
			}
		}

		public static void Report(Exception exception, string key, string value, Severity warningLevel = Severity.Warning)
		{
			Report(exception, new Hashtable { { key, value } }, warningLevel);
		}
	}
}
