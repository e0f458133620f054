/*
 * Signs the user in and out through App.SapClient, and stores or clears remembered credentials
 * through the platform ILoginInterface.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenviLix
{
	public class Login_Service
	{
		/// <summary>
		/// Returns 1 on success, 0 when the server rejects the credentials, and -1 after reporting
		/// any exception to Xamarin Insights. Credentials are saved only after a successful
		/// sign-in, and when doRemember is false any saved credentials are deleted.
		/// </summary>
		public static async Task<int> Authenticate(string un, string ps,bool doRemember)
		{
			try
			{
				var success = await App.SapClient.AuthenticateAsync(un, ps);
				if (!success)
				{
					return 0;
				}

				if (doRemember)
				{
					DependencyService.Get<ILoginInterface>().rememberCredential(un,ps);
				}
				else
				{
                   DependencyService.Get<ILoginInterface>().deleteCredential();
				}

				return 1;
			}
			catch (Exception e)
			{
                Xamarin.Insights.Report(e);
				return -1;
			}
		}

		public static async Task<int> CPAuthenticate()
		{
			try
			{
				var success = await App.SapClient.CPAuthenticateAsync();
				if (!success)
				{
					return 0;
				}
				return 1;
			}
			catch (Exception)
			{
				return -1;
			}
		}

		public static async Task<string> GetHybrisBearerToken()
		{
            return "";
		}

		public static bool CheckIsAuthenticatedAsync()
		{
			// Blocks the calling thread until the check completes.
			var isAuth = App.SapClient.CheckIsAuthenticatedAsync().Result;
			return isAuth;
		}

		public static async Task<bool> Unregister()
		{
			bool unreg = await App.SapClient.DeleteApplicationConnection();
			return unreg;
		}

		public static async Task<bool> CPUnregister()
		{
			bool unreg = await App.SapClient.CPDeleteApplicationConnection();
			return unreg;
		}
	}
}
