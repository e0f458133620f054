/*
 * Android implementation of IConnectivity, registered with the Xamarin.Forms DependencyService by
 * the assembly attribute. It reports true only when the system has an active network whose state
 * is connected.
 */
using Xamarin.Forms;
using Android.Net;
using Rg.Plugins.Popup.Services;

[assembly: Dependency(typeof(FenviLix.Droid.ConnectivityClass))]
namespace FenviLix.Droid
{
    public class ConnectivityClass: IConnectivity
    {
        public bool getNetworkStatus()
        {
            ConnectivityManager connectivityManager =
        (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            if ((activeConnection != null) && activeConnection.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
