/*
 * Records analytics calls as text lines in a shared static list, with GetGASInstance handing out
 * one shared instance. Each tracking method formats a line by kind (page, event, or fatal or plain
 * exception) and appends it under a lock on that list.
 */
using System.Collections.Generic;
using Android.App;
using FenviLix.Interface;

namespace FenviLix.Droid
{
    /// <summary>
    /// Analytics for the app. No analytics SDK is linked in, so hits are kept in Hits (oldest first).
    /// </summary>
    public class GAService : IGAService
    {
        static readonly GAService instance = new GAService();
        public static readonly List<string> Hits = new List<string>();
        Activity activity;

        public static GAService GetGASInstance()
        {
            return instance;
        }

        public void Initialize_NativeGAS(Activity activity)
        {
            // The activity is only stored; no tracking method reads it, so tracking works before
            // or without this call.
            this.activity = activity;
        }

        public void Track_App_Page(string PageNameToTrack)
        {
            lock (Hits) Hits.Add("page " + PageNameToTrack);
        }

        public void Track_App_Event(string GAEventCategory, string EventToTrack)
        {
            lock (Hits) Hits.Add("event " + GAEventCategory + ": " + EventToTrack);
        }

        public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
        {
            lock (Hits) Hits.Add((isFatalException ? "fatal " : "exception ") + ExceptionMessageToTrack);
        }
    }
}
