/*
 * Starts the Android app. It initializes Xamarin.Forms and the dialog and current-activity
 * plugins, stores the screen size in dp, the personal folder path and a version label in static
 * fields, and then loads the shared App. The IDeviceInfo getters only return those statics, so
 * they hold real values only after OnCreate has run. Before that, the doubles are 0 and the
 * strings are null.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Point = Android.Graphics.Point;

namespace FenviLix.Droid
{
    /// <summary>
    /// The activity is portrait only, and AdjustPan shifts the window instead of resizing it when
    /// the keyboard opens. The intent filter lets browsable VIEW intents with this scheme and host
    /// launch the activity.
    /// </summary>
    [Activity(Label = "saral", Icon = "@drawable/saralicon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "myawaaz", DataHost = "ordercart")]
    public class MainActivity : FormsAppCompatActivity, IDeviceInfo
    {
        private string AppId = "YOUR_APP_ID";
        public static double screen_width;
        public static double screen_height;
        static string documentsPath;
        static string version;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Forms.Forms.SetTitleBarVisibility(AndroidTitleBarVisibility.Never);

            // The callback accepts a server certificate only when SslPolicyErrors is None, so any
            // chain, name or missing-certificate error rejects the connection.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

            Acr.UserDialogs.UserDialogs.Init(this);

            //Assigning the size of device
            screen_width = ConvertPixelsToDp(this.Resources.DisplayMetrics.WidthPixels);
            // Worked example: 1080 px wide at density 2.625 gives 411.43, which becomes 411 dp.
            screen_height = ConvertPixelsToDp( this.Resources.DisplayMetrics.HeightPixels);
            documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            //Versioning
            var packageInfo = this.PackageManager.GetPackageInfo(this.PackageName, 0);
            // For VersionName 1.2 and VersionCode 5 this yields "v1.2 Build 5".
            version = "v" + packageInfo.VersionName + " Build " + packageInfo.VersionCode;


            // This runs before LoadApplication, so the plugin already holds this activity when App
            // is constructed.
            CrossCurrentActivity.Current.Init(this, bundle);
            LoadApplication(new App());
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            // The int cast truncates toward zero rather than rounding.
            var dp = (int)((pixelValue) / Resources.DisplayMetrics.Density);
            return dp;
        }

        public double getwidth()
        {
            return screen_width;
        }

        public double getheight()
        {
            return screen_height;
        }

        public string getDocumentsPath()
        {
            return documentsPath;
        }

        public string getVersion()
        {
            return version;
        }
    }
}
