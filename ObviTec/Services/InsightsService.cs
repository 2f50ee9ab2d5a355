/*
 * Puts the static Xamarin Insights reporting calls behind IInsightsService, which callers obtain
 * from the resolver. Each overload passes its arguments through unchanged, and the severity
 * defaults to Warning.
 */
namespace ObviTec.Services
{
    using System;
    using System.Collections;

    using Xamarin;

    public class InsightsService : IInsightsService
    {
        /// <summary>
        /// Both arguments are optional, so Report() alone sends a warning with no exception.
        /// </summary>
        public void Report(Exception exception = null, Insights.Severity warningLevel = Insights.Severity.Warning)
        {
            Insights.Report(exception, warningLevel);
        }

        public void Report(Exception exception, IDictionary extraData, Insights.Severity warningLevel = Insights.Severity.Warning)
        {
            Insights.Report(exception, extraData, warningLevel);
        }

        public void Report(Exception exception, string key, string value, Insights.Severity warningLevel = Insights.Severity.Warning)
        {
            Insights.Report(exception, key, value, warningLevel);
        }
    }
}
