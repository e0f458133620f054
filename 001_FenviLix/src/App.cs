/*
 * Starts the app. On first construction it builds one shared SAP client helper, then stores the
 * screen size and picks font sizes, padding and margin by idiom and platform. Next it chooses the
 * first page: the terms page on first launch, the main page when a saved login flag has a matching
 * local dealer row, and the login page otherwise.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using FenviLix.Services;
using FenviLix.Models.HybrisDataModels;
using SQLite;
using Xamarin.Forms;

namespace FenviLix
{
	public class App : Application
	{

		/// <summary>
		/// Static, so every App instance shares one client, built once and exposed read-only
		/// through SapClient.
		/// </summary>
		private static SapClientHelper _client;

		public static SapClientHelper SapClient
		{
			get
			{
				return _client;
			}
		}

		public App()
		{
			if (_client == null)
			{
				
				_client = new SapClientHelper();


				_client.Create(
					hostName: ApplicationSettings.HOST,
					applicationName: ApplicationSettings.Application,
					securityProfile: ApplicationSettings.SecurityProfile);
			}

			Values.screen_width = Xamarin.Forms.DependencyService.Get<IDeviceInfo>().getwidth();
			Values.screen_height = Xamarin.Forms.DependencyService.Get<IDeviceInfo>().getheight();

			//Telephone
			if((Xamarin.Forms.Device.Idiom == TargetIdiom.Phone))
			{
				//iOS
				if ((Xamarin.Forms.Device.OS == TargetPlatform.iOS))
				{
					// Phone sizes differ by platform. A phone on any other platform, or an idiom
					// that is neither phone nor tablet, leaves these Values as they were.
					Values.vSmall = 9;
					Values.SmallFont = 10;
					Values.MediumFont = 12;
					Values.LargeFont = 14;
					Values.padding = 8;
					Values.BottomMargin = 15;	
				}
				//Android
				else if ((Xamarin.Forms.Device.OS == TargetPlatform.Android))
				{
					Values.vSmall = 10;
					Values.SmallFont = 12;
					Values.MediumFont = 14;
					Values.LargeFont = 16;
					Values.padding = 10;
					Values.BottomMargin = 15;
				}
			}
			//Tablet
			else if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
			{
				Values.vSmall = 14;
				Values.SmallFont = 16;
				Values.MediumFont = 18;
				Values.LargeFont = 20;
				Values.padding = 15;
				Values.BottomMargin = 30;
			}

			// On first launch the terms page is shown and the constructor returns before any login
			// check or database access.
			if (!Xamarin.Forms.DependencyService.Get<ILoginInterface>().isNotFirstLauch())
			{
				MainPage = new TermsAndConditions();
				return;
			}

			if (Xamarin.Forms.DependencyService.Get<ILoginInterface>().getflag())
			{
				// Pads the first stored credential to ten characters with leading zeros, so 12345
				// becomes 0000012345. This padded form is what is matched against
				// DealerAttributes.Username below.
				Preferences.username = Xamarin.Forms.DependencyService.Get<ILoginInterface>().getUserCredential()[0].PadLeft(10, '0');

                SQLiteConnection connection = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection("dealerapp");

                var attribs = connection.Table<DealerAttributes>();
                var attribList = attribs.Where(attribs1 => attribs1.Username.Equals(Preferences.username));
                // If there is no stored row for this user, the saved flag is not enough: a toast
                // asks for a new login and the login page is shown.
                if (attribList.Count() <= 0)
                {
                    DialogService.Toast("Please re-login", 2000);
                    MainPage = new NavigationPage(new frmLogin());
                    return;
                }
                else
                {
                    var att = attribList.First();
                    // Read before the update below, so lastLogin shows the previous login rather
                    // than this one.
                    DealerInfo.lastLogin = att.LastLogin.ToString(Values.DateTimeFormat);
                    DealerInfo.displayName = att.dealerName;

                    DealerInfo.dealerCode = att.dealerCode.Trim();
                    // A null optional code leaves the matching DealerInfo field with whatever
                    // value it already held.
                    if (att.territoryCode != null) DealerInfo.territoryCode = att.territoryCode.Trim();
                    if (att.salesOfficeCode != null) DealerInfo.salesOffice = att.salesOfficeCode.Trim();
                    if (att.plantCode != null) DealerInfo.plantCode = att.plantCode.Trim();

                    // Query runs the UPDATE that stamps the current time on this user's row, and
                    // the rows it returns are ignored.
                    connection.Query<DealerAttributes>("update DealerAttributes set LastLogin = ? where Username = ?", DateTime.Now, Preferences.username);             

                    string accessToken = Xamarin.Forms.DependencyService.Get<ILoginInterface>().getAccessToken();
                    string bearerToken = Xamarin.Forms.DependencyService.Get<ILoginInterface>().getBearerToken();

                    // Tokens saved by the login service are copied into Values for later backend
                    // calls.
                    Values.HybrisAccessToken = accessToken;
                    Values.HybrisBearerToken = bearerToken;

                    GASCall.Track_App_Page("Authenticated Home Page");

                    DealerInfo.dealerType = Xamarin.Forms.DependencyService.Get<ILoginInterface>().getDealerType();

                    MainPage = new frmMain();
                }	
			}
			else
			{
                GASCall.Track_App_Page("Login");
                MainPage = new NavigationPage(new frmLogin());
			}
		}

		/// <summary>
		/// Declared async void, so callers cannot await it or see its errors. It shows a loading
		/// dialog, saves the fetched access token through the login service, and hides the dialog
		/// on both the success and the failure path.
		/// </summary>
		async void CreateHybrisConnection(){
			DialogService.ShowLoading("Creating backend connection");

			try
			{
				var hybrisBearerToken = await SapClient.GetHybrisBearerToken();

                var serv = Xamarin.Forms.DependencyService.Get<ILoginInterface>();
                serv.setBearerToken(hybrisBearerToken.access_token);

				DialogService.HideLoading();
			}
			catch (Exception)
			{
                DialogService.Toast("Connection failed. Please try again later", 2000);
                DialogService.HideLoading();
			} 
		}
	}
}
