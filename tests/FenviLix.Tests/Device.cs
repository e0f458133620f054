using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>
    /// One device for the test run: the replacement server started on a free loopback port, the app's settings pointed at
    /// it, and one fresh data folder. The app keeps its preferences and databases in static fields, so every test of the
    /// collection shares this device, as successive uses of one phone would.
    /// </summary>
    public sealed class Device : IDisposable
    {
        public static readonly string Root = FindRoot();
        public static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
        readonly Process server;
        public readonly string Url;

        public Device()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            server = Start("stubs/DealerPortalServer", $"--port {port}");
            server.BeginOutputReadLine(); // its request log must be drained, or the server stalls once the pipe fills
            WaitFor(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; } }, 30000);
            System.Environment.SetEnvironmentVariable("FENVILIX_HOST", Url);
            System.Environment.SetEnvironmentVariable("FENVILIX_HYBRIS_SERVER", Url);
            System.Environment.SetEnvironmentVariable("FENVILIX_DATA", NewDataFolder());
        }

        public void Dispose() { try { server.Kill(true); } catch (InvalidOperationException) { } }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "FenviLix.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string NewDataFolder() => Directory.CreateTempSubdirectory("fenvilix-").FullName;

        public static readonly List<string> Errors = new List<string>();

        /// <summary>Starts the built program of a project of this repository with dotnet.</summary>
        public static Process Start(string project, string args, IDictionary<string, string> env = null)
        {
            string name = Path.GetFileName(project);
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, project, "bin", Config, "net10.0", name + ".dll")}\" {args}")
            { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            if (env != null) foreach (var kv in env) info.Environment[kv.Key] = kv.Value;
            var p = Process.Start(info);
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (p) Errors.Add(e.Data); };
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>Reads a Hybris resource from the server as a client of its own.</summary>
        public JsonNode Hybris(string path)
        {
            using (var http = new HttpClient())
            {
                var token = JsonNode.Parse(http.PostAsync(Url + "/authorizationserver/oauth/token",
                    new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result)["access_token"];
                http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                return JsonNode.Parse(http.GetStringAsync(Url + "/aemintegration/v2/" + path).Result);
            }
        }

        /// <summary>Starts the app as Android would: the MainLauncher activity, then the page it shows.</summary>
        public Page Launch()
        {
            ActivityHost.Launch(typeof(FenviLix.Droid.MainActivity).Assembly);
            return Visible;
        }

        public static Page Visible => ActivityHost.Run(() => Platform.Current.VisiblePage);

        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < milliseconds)
            {
                ActivityHost.WaitForIdle();
                if (ActivityHost.Run(condition)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public static T WaitForPage<T>(int milliseconds = 20000) where T : Page
        {
            Assert.True(WaitFor(() => Platform.Current.VisiblePage is T, milliseconds), $"expected {typeof(T).Name}, saw {Visible?.GetType().Name}");
            return (T)Visible;
        }

        public static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.ToList().SelectMany(All));

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            ActivityHost.Run(() => All(root).OfType<T>().FirstOrDefault(e => match == null || match(e)));

        public static Label Label(Element root, string text) => Find<Label>(root, l => l.Text == text);

        /// <summary>Taps a view as a finger would: each of its tap recognizers fires.</summary>
        public static void Tap(View view) => ActivityHost.Run(() =>
        {
            foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(view);
        });

        public static void Type(Entry entry, string text) => ActivityHost.Run(() => entry.Text = text);

        public static int ToastCount { get { lock (Android.Widget.Toast.Shown) return Android.Widget.Toast.Shown.Count; } }

        /// <summary>Waits for a toast shown after the given count that holds the text.</summary>
        public static bool Toasted(int since, string text) => WaitFor(() =>
        {
            lock (Android.Widget.Toast.Shown) return Android.Widget.Toast.Shown.Skip(since).Any(t => t.Text.Contains(text));
        });
    }

    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<Device> { }
}
