/*
 * Launcher activity that shows the splash theme, starts MainActivity at once and finishes itself.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using FenviLix.Droid;

namespace FenviLix.Droid
{
    [Activity(Label = "my awaaz", MainLauncher = true, Icon = "@drawable/apicon", NoHistory = true, Theme = "@style/Theme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Android.Support.V7.App.AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Finish, together with NoHistory, keeps this activity off the back stack, so Back
            // from MainActivity does not return to the splash screen.
            StartActivity(new Android.Content.Intent(this, typeof(MainActivity)));
            Finish();
        }
    }

   
}
