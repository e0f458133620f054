// Stand-in for the Xamarin.Insights package (not served here): only the members FenviLix calls.
using System;
using System.Collections.Generic;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity { Warning, Error }

        public static void Initialize(string apiKey, object appContext, bool blockOnStartupCrashes) { }

        public static void Report(Exception exception, string key = null, string value = null, Severity warningLevel = Severity.Warning) { }

        public static void Track(string trackIdentifier, IDictionary<string, string> table = null) { }
    }
}
