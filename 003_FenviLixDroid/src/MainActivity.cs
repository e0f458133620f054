using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Acr.UserDialogs;

namespace FenviLix.Droid
{
    [Activity (Label = "My Awaaz", Icon = "@drawable/apicon", ScreenOrientation = ScreenOrientation.Portrait,WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    [IntentFilter (new[] { "android.intent.action.VIEW" }, Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "myawaaz", DataHost = "ordercart")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity,IDeviceInfo
    {
        static double screen_width;
        static double screen_height;
        private string AppId = "YOUR_APP_ID";
        static string documentsPath;
        static string version;
        
        protected override void OnCreate(Bundle bundle)
        {


            base.OnCreate(bundle);
          
            
          
            // Forms.Init must run before LoadApplication and before the Forms-dependent setup
            // below it.
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Forms.Forms.SetTitleBarVisibility(AndroidTitleBarVisibility.Never);
            // Accepts a server certificate only when the platform check reported no SSL policy
            // errors. The callback is static, so it applies to every ServicePointManager-based
            // request in the process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, e, g) => {
                return g == SslPolicyErrors.None;
            };
            Xamarin.Insights.Initialize(ApplicationSettings.InsightKey, Android.App.Application.Context, false);
            Xamarin.Forms.Platform.Android.AppLinks.AndroidAppLinks.Init(this);
            Acr.UserDialogs.UserDialogs.Init(this);
            GAService.GetGASInstance().Initialize_NativeGAS(this);
            screen_width = ConvertPixelsToDp(Resources.DisplayMetrics.WidthPixels);
            screen_height = ConvertPixelsToDp(Resources.DisplayMetrics.HeightPixels);

            documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var info = PackageManager.GetPackageInfo(PackageName, 0);
           // For example, VersionName "1.2" with VersionCode 5 gives "v1.2 Build 5".
           version = $"v{info.VersionName} Build {info.VersionCode}";


            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            // Runs last so App starts after every service above is initialized.
            LoadApplication(new App());
        }


        private int ConvertPixelsToDp(float pixelValue)
        {
            // Divides by density and truncates the result, so 1080 px at density 2.625 gives 411
            // dp.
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
