// Stand-in for the Android.App, Android.Content, Android.OS and related bindings of Xamarin.Android (Mono.Android):
// only the members FenviLix.Droid calls, plus ActivityHost, which does the part of Android that starts activities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context => ActivityHost.Application;
    }

    public class Activity : ContextWrapper
    {
        LayoutInflater inflater;
        public bool IsFinishing { get; private set; }
        public LayoutInflater LayoutInflater => inflater ??= new LayoutInflater(this);
        /// <summary>
        /// SetContentView does nothing in this stub, where Android shows the view as the activity's
        /// content.
        /// </summary>
        public virtual void SetContentView(View view) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void Finish() { IsFinishing = true; ActivityHost.Finished(this); }
        internal bool Started, Resumed;
        internal void Perform(string step)
        {
            switch (step)
            {
                case "create": OnCreate(null); break;
                case "start": Started = true; OnStart(); break;
                case "resume": Resumed = true; OnResume(); break;
                case "pause": Resumed = false; OnPause(); break;
                case "stop": Started = false; OnStop(); break;
                case "destroy": OnDestroy(); break;
            }
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { }
        public bool IsShowing { get; private set; }
        public virtual void Show() { IsShowing = true; ActivityHost.AddDialog(this); }
        public virtual void Dismiss() { IsShowing = false; ActivityHost.RemoveDialog(this); }
    }

    public class DatePickerDialog : Dialog
    {
        readonly IOnDateSetListener listener;
        /// <summary>
        /// The initial year, month and day are ignored in this stub, whereas Android's dialog opens
        /// its picker on that date.
        /// </summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.listener = listener;
            DatePicker = new Android.Widget.DatePicker(context);
        }
        public Android.Widget.DatePicker DatePicker { get; }

        /// <summary>The user sets the date (month from 0) and presses OK.</summary>
        public void Pick(int year, int monthOfYear, int dayOfMonth) => Android.Views.UI.OnMain(() =>
        {
            listener?.OnDateSet(DatePicker, year, monthOfYear, dayOfMonth);
            Dismiss();
        });

        public interface IOnDateSetListener
        {
            void OnDateSet(Android.Widget.DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    /// <summary>Does Android's part of running the app: creates activities on the main thread and runs their lifecycle.</summary>
    public static class ActivityHost
    {
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<Exception> crashes = new List<Exception>();

        public static Application Application { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static string DataDir { get; private set; }
        public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToArray(); } }
        public static Activity Current { get { lock (stack) return stack.LastOrDefault(); } }
        /// <summary>Dialogs on screen (AlertDialog, DatePickerDialog), oldest first; each waits for the user.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (dialogs) return dialogs.ToArray(); } }
        /// <summary>Exceptions that escaped a main-thread callback (on a device: "FATAL EXCEPTION: main").</summary>
        public static IReadOnlyList<Exception> Crashes { get { lock (crashes) return crashes.ToArray(); } }

        /// <summary>The activity marked [Activity(MainLauncher = true)] in the app assembly.</summary>
        public static Type FindLauncher(Assembly appAssembly) =>
            appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new InvalidOperationException("No activity with MainLauncher = true in " + appAssembly.GetName().Name);

        /// <summary>Starts the app as the home screen does (the launcher activity with a MAIN intent) and waits until the main thread is idle.</summary>
        public static Activity Launch(Assembly appAssembly)
        {
            Looper.MainLooper.Send(() => Create(new Intent(null, FindLauncher(appAssembly))));
            WaitForIdle();
            return Current;
        }

        /// <summary>Android creates the new activity after the running callback returns.</summary>
        public static void Start(Intent intent) => Looper.MainLooper.Post(() => Create(intent));

        /// <summary>Runs the action on the main thread, as the user's touch would, then waits until the main thread is idle.</summary>
        public static void Run(Action action) { Looper.MainLooper.Send(action); WaitForIdle(); }
        public static T Run<T>(Func<T> func) { T result = default; Run(() => { result = func(); }); return result; }
        /// <summary>Waits until the main thread has no queued work (work still waiting on the network is not queued).</summary>
        public static void WaitForIdle() => Looper.MainLooper.WaitForIdle();

        /// <summary>
        /// In this stub the new activity is created first, and only then does the previous one
        /// pause and stop, before the new one starts. Android pauses the previous activity before
        /// creating the new one and stops it only after the new one has resumed.
        /// </summary>
        static void Create(Intent intent)
        {
            var type = intent.Component ?? throw new ArgumentException("Intent names no activity");
            EnsureApplication(type.Assembly);
            var previous = Current;
            var activity = (Activity)Activator.CreateInstance(type);
            lock (stack) stack.Add(activity);
            activity.Perform("create");
            if (activity.IsFinishing) return;
            if (previous != null && !previous.IsFinishing) { previous.Perform("pause"); previous.Perform("stop"); }
            activity.Perform("start");
            activity.Perform("resume");
        }

        /// <summary>
        /// In this stub the finished activity is stopped and destroyed before the one below starts
        /// and resumes, and the one below gets no restart call. Android resumes the activity below
        /// first and stops and destroys the finished one afterwards.
        /// </summary>
        internal static void Finished(Activity activity)
        {
            bool wasTop;
            lock (stack) { wasTop = stack.LastOrDefault() == activity; if (!stack.Remove(activity)) return; }
            if (activity.Resumed) activity.Perform("pause");
            if (activity.Started) activity.Perform("stop");
            activity.Perform("destroy");
            var below = Current;
            if (wasTop && below != null && !below.Started) { below.Perform("start"); below.Perform("resume"); }
        }

        internal static void KillProcess()
        {
            foreach (var a in Activities.Reverse()) a.Finish();
        }

        internal static void Crash(Exception e)
        {
            lock (crashes) crashes.Add(e);
            Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
        }

        internal static void AddDialog(Dialog d) { lock (dialogs) if (!dialogs.Contains(d)) dialogs.Add(d); }
        internal static void RemoveDialog(Dialog d) { lock (dialogs) dialogs.Remove(d); }

        static void EnsureApplication(Assembly appAssembly)
        {
            if (Application != null) return;
            AppAssembly = appAssembly;
            var data = System.Environment.GetEnvironmentVariable("FENVILIX_DATA");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".fenvilix");
            DataDir = Path.GetFullPath(data);
            Directory.CreateDirectory(DataDir);
            // On a device the Personal/MyDocuments folder is the app's files folder; here it is the data folder.
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            Application = new Application();
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        static readonly Resources resources = new Resources();
        public virtual Resources Resources => resources;
        public virtual string PackageName => App.ActivityHost.AppAssembly?.GetName().Name.ToLowerInvariant();
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual Context ApplicationContext => App.ActivityHost.Application;
        public virtual AssetManager Assets { get; } = new AssetManager();
        /// <summary>
        /// Only the connectivity name gives a service in this stub; every other name gives null,
        /// where Android returns its system services.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Android.Net.ConnectivityManager(),
            _ => null
        };
        public virtual void StartActivity(Intent intent) => App.ActivityHost.Start(intent);
    }

    public class ContextWrapper : Context { }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { Component = type; }
        public Type Component { get; }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Clear();
        void Apply();
    }

    /// <summary>A preferences file as Android keeps it: shared_prefs/NAME.xml in the app's data folder.</summary>
    sealed class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                map[key] = e.Name.LocalName == "boolean" ? bool.Parse(value) : (object)e.Value;
            }
        }

        internal static ISharedPreferences Get(string name)
        {
            var path = Path.Combine(App.ActivityHost.DataDir, "shared_prefs", name + ".xml");
            lock (open) return open.TryGetValue(path, out var p) ? p : open[path] = new SharedPreferences(path);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);
        T Get<T>(string key, T defValue) { lock (map) return map.TryGetValue(key, out var v) && v is T t ? t : defValue; }
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);

        void Save()
        {
            var root = new XElement("map", map.OrderBy(kv => kv.Key).Select(kv => kv.Value switch
            {
                bool b => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false")),
                var v => new XElement("string", new XAttribute("name", kv.Key), v)
            }));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XDocument(root).Save(path);
        }

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { lock (changes) changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            bool clear;
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// In this stub Apply writes the file before returning, while Android's Apply updates
            /// memory at once and writes to disk in the background.
            /// </summary>
            public void Apply()
            {
                lock (prefs.map)
                {
                    if (clear) prefs.map.Clear();
                    lock (changes)
                    {
                        foreach (var kv in changes) prefs.map[kv.Key] = kv.Value;
                        changes.Clear();
                    }
                    prefs.Save();
                }
            }
        }
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    [Flags] public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>versionName and versionCode come from the app assembly's version (major.minor, build).</summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var v = App.ActivityHost.AppAssembly?.GetName().Version ?? new Version(1, 0, 0);
            return new PackageInfo { VersionName = v.Major + "." + v.Minor, VersionCode = Math.Max(v.Build, 0) };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// The display is fixed in this stub at 1080 by 1920 pixels and density 2.75, where Android
        /// reports the device's screen.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 2.75f };

        /// <summary>Looks the name up in the app's generated Resource class (Resource.Drawable.name, ...); 0 when absent.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var nested = ResourceClass(defType);
            var f = nested?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return f == null ? 0 : (int)f.GetValue(null);
        }

        internal static Type ResourceClass(string kind)
        {
            var asm = App.ActivityHost.AppAssembly;
            var resource = asm?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            return resource?.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, kind, StringComparison.OrdinalIgnoreCase));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        internal static string NameOf(string kind, int id) =>
            ResourceClass(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;
    }

    public class AssetManager : Java.Lang.Object
    {
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    public enum ComplexUnitType { Sp = 2 }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }

    /// <summary>The main (UI) thread's message loop. Its SynchronizationContext brings awaits back to it, as on Android.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper());
        readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        readonly System.Threading.Thread thread;
        volatile bool busy;

        Looper()
        {
            thread = new System.Threading.Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;
        /// <summary>
        /// Only the main thread gets a looper in this stub; Android returns the looper of any
        /// thread that prepared one.
        /// </summary>
        public static Looper MyLooper() => main.IsValueCreated && MainLooper.IsCurrentThread ? MainLooper : null;
        internal bool IsCurrentThread => System.Threading.Thread.CurrentThread == thread;

        void Loop()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                busy = true;
                try { action(); } catch (Exception e) { App.ActivityHost.Crash(e); }
                busy = false;
            }
        }

        internal void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the main thread and waits for it; inline when already there.</summary>
        internal void Send(Action action)
        {
            if (IsCurrentThread) { action(); return; }
            Exception error = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        internal void WaitForIdle()
        {
            if (IsCurrentThread) return;
            do Send(() => { }); while (queue.Count > 0 || busy);
        }

        sealed class MainContext : System.Threading.SynchronizationContext
        {
            readonly Looper looper;
            public MainContext(Looper looper) { this.looper = looper; }
            public override void Post(System.Threading.SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(System.Threading.SendOrPostCallback d, object state) => looper.Send(() => d(state));
            public override System.Threading.SynchronizationContext CreateCopy() => this;
        }
    }

    public enum BuildVersionCodes { P = 28 }

    public static class Build
    {
        /// <summary>
        /// The SDK level is fixed at 28 in this stub, where Android reports the device's level.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.P; }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        /// <summary>Ends the app: every activity is finished (the test host itself keeps running).</summary>
        public static void KillProcess(int pid) { if (pid == MyPid()) App.ActivityHost.KillProcess(); }
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            // In this stub the folder lies under the app data folder and is created here. Android
            // returns the shared external storage folder and does not create it.
            var dir = Path.Combine(App.ActivityHost.DataDir, "sdcard", type);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferences.Get(context.PackageName + "_preferences");
    }
}

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Set to force the network state; null reads the machine's network state.</summary>
        public static bool? Connected { get; set; }
        public NetworkInfo ActiveNetworkInfo =>
            (Connected ?? System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) ? new NetworkInfo { IsConnected = true } : null;
    }
}
