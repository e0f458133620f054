// Stand-in for the Xamarin.Insights package (not served here): only the members FenviLix calls.
using System;
using System.Collections.Generic;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity { Warning, Error, Critical }

        public static string ApiKey { get; private set; }
        public static readonly List<string> Log = new List<string>();

        public static void Initialize(string apiKey, object appContext, bool blockOnStartupCrashes)
        {
            ApiKey = apiKey;
            Add("init");
        }

        public static void Report(Exception exception, string key = null, string value = null, Severity warningLevel = Severity.Warning)
            => Add("report " + warningLevel + ": " + exception?.Message + (key == null ? "" : " [" + key + "=" + value + "]"));

        public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
            => Add("track " + trackIdentifier + (table == null ? "" : " " + string.Join(",", table)));

        static void Add(string line) { lock (Log) Log.Add(line); }
    }
}
