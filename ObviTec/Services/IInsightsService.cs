using System;
using System.Collections;

using Xamarin;

namespace ObviTec.Services
{
	/// <summary>
	/// Insights service. Used instead of directly using the Xamarin.Insights static class to simplify platform-specific Insights initialization, and to work with Mocking
	/// </summary>
	public interface IInsightsService
	{
		/// <summary>
		/// Every overload defaults to Warning severity.
		/// </summary>
		void Report(Exception exception = null, Insights.Severity warningLevel = Insights.Severity.Warning);

		void Report(Exception exception, IDictionary extraData, Insights.Severity warningLevel = Insights.Severity.Warning);

		void Report(Exception exception, string key, string value, Insights.Severity warningLevel = Insights.Severity.Warning);
	}
}
