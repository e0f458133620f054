/*
 * Reports current network connectivity by querying the Connectivity plugin on each read.
 */
namespace FenviLix
{
    public class ConnectivityService
    {
        public static bool IsConnected { get { return Plugin.Connectivity.CrossConnectivity.Current.IsConnected; } }
    }
}
