/*
 * Reports whether the device has a connected network by asking the system connectivity service for
 * its active network.
 */
using Android.Net;
using Android.App;

namespace FenviLix.Droid
{
    public class ConnectivityClass : IConnectivity
    {
        public bool getNetworkStatus()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Android.App.Application.ConnectivityService);
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            // When there is no active network the result is null, so the null check has to come
            // before IsConnected.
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
