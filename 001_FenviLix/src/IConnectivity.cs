/*
 * Declares a synchronous check that reports network status as a boolean.
 */
namespace FenviLix
{
	public interface IConnectivity
	{
		bool getNetworkStatus();
	}
}
