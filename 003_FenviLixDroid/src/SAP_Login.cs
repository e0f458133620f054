/*
 * Keeps login and session state in the app's default shared preferences: saved credentials, a
 * login flag, a first-launch flag, the last sync time, the dealer type, and two sets of bearer,
 * access and refresh tokens. All instances share one static preferences object, and each instance
 * holds its own editor. Every setter applies its edits asynchronously with Apply. getflag decides
 * whether a remembered login still counts. It checks the stored flag, re-validates with the login
 * service when the device is online, and falls back to the stored flag when offline.
 */
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Android.Preferences;
using System.Collections.Generic;
using Android.OS;
using Xamarin;
using System;

namespace FenviLix.Droid
{
    public class SAP_Login : ILoginInterface
    {
        /// <summary>
        /// Created once per process from the application context, so every instance reads the same
        /// store.
        /// </summary>
        private static ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        ISharedPreferencesEditor editor = prefs.Edit();
        //save username and password in mobile preferences
        public void rememberCredential(string username, string password)
        {
            
            editor.PutString("username", username);
            editor.PutString("password", password);
            editor.PutBoolean("loginFlag", true);
            editor.Apply();
        }

        public void deleteCredential()
        {
            // Blanks the values rather than removing the keys, so getUserCredential then returns
            // two empty strings.
            editor.PutString("username", "");
            editor.PutString("password", "");
            editor.PutBoolean("loginFlag", false);
            editor.Apply();
        }

        public bool getflag()
        {
            var flag = false;
            // A cleared or never-set flag returns false without any network check.
            if (prefs.GetBoolean("loginFlag", false))
            {
                var networkService = new ConnectivityClass();
                if (networkService.getNetworkStatus())
                {
                    try
                    {
                        // When online, the result of CheckIsAuthenticatedAsync decides. Any
                        // exception shows an error, is reported to Insights and counts as not
                        // logged in.
                        flag = Login_Service.CheckIsAuthenticatedAsync();
                        
                    }
                    catch (Exception ex)
                    {
                        DialogService.ShowError("Error in authentication", 3000);
                        Insights.Report(ex);
                        flag = false;
                    }
                }
                else
                {
                    DialogService.ShowError("No internet connection!", 2000);
                    // When offline, the stored flag is returned as it is, and on this path it is
                    // true.
                    return prefs.GetBoolean("loginFlag", false);
                }
            }
            else
            {
                return false;
            }
            return flag;
        }
        
        public bool logout()
        {
            try
            {
                // Logout clears only the flag; the saved username, password and tokens remain.
                editor.PutBoolean("loginFlag", false);
                editor.Apply();
                
                return true;
            }
            catch(Exception ex)
            {
                Insights.Report(ex, "Logout", "Exception in logout function", Insights.Severity.Error);
                return false;
            }
        }

        public void Close_App()
        {
            // Kills the app's own process immediately.
            Process.KillProcess(Process.MyPid());
        }

        public List<string> getUserCredential()
        {
            List<string> credential = new List<string>()
            {
                prefs.GetString("username", ""),
                prefs.GetString("password", "")
            };
            return credential;
        }

        public void setLaunchFlag()
        {
            editor.PutBoolean("isNotFirstLauch", true);
            editor.Apply();
        }

        public bool isNotFirstLauch()
        {
            return prefs.GetBoolean("isNotFirstLauch", false);
        }

        public void setLastSyncDate(DateTime datetime)
        {
            // The date is written with DateTime.ToString and read back with DateTime.Parse, both
            // under the current culture.
            editor.PutString("LastSyncDate", datetime.ToString());
            editor.Apply();
        }

        public DateTime getLastSyncDate()
        {
            return DateTime.Parse(prefs.GetString("LastSyncDate", ""));
        }

		public string getBearerToken()
		{
			return prefs.GetString("bearerToken", "");
		}

		public void setBearerToken(string token)
		{
			editor.PutString("bearerToken", token);
			editor.Apply();
		}

		public string getAccessToken()
		{
			return prefs.GetString("accessToken", "");
		}

		/// <summary>
		/// The access and refresh tokens are saved together in one Apply.
		/// </summary>
		public void setAccessToken(string token, string refToken)
		{
			editor.PutString("accessToken", token);
			editor.PutString("refreshToken", refToken);
			editor.Apply();
		}

		public string getRefreshToken()
		{
			return prefs.GetString("refreshToken", "");
		}

        public string getDealerType()
        {
            return prefs.GetString("dealerType", "");
        }

        public void setDealerType(string Type)
        {
            editor.PutString("dealerType", Type);
            editor.Apply();
        }

		/// <summary>
		/// The keys ending in "1" form a second, independent set of tokens beside the unsuffixed
		/// ones.
		/// </summary>
		public string getBearerToken1()
		{
			return prefs.GetString("bearerToken1", "");
		}

		public void setBearerToken1(string token)
		{
			editor.PutString("bearerToken1", token);
			editor.Apply();
		}

		public string getAccessToken1()
		{
			return prefs.GetString("accessToken1", "");
		}

		public void setAccessToken1(string token, string refToken)
		{
			editor.PutString("accessToken1", token);
			editor.PutString("refreshToken1", refToken);
			editor.Apply();
		}

		public string getRefreshToken1()
		{
			return prefs.GetString("refreshToken1", "");
		}
	}
}
