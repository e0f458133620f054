/*
 * Builds the dealer login screen in code and runs sign-in from it. The constructor opens the local
 * "dealerapp" SQLite connection, reads saved credentials to prefill the entries, builds the
 * controls, then attaches tap handlers, and that order matters because the handlers and the
 * version label use fields created in SetupUserInterface. A login tap validates input, checks
 * connectivity, then calls Login_Service.Authenticate up to five times. On success it gets backend
 * tokens through CreateHybrisConnection and loads dealer attributes from the local
 * DealerAttributes table or, if none match, through FetchAndHandleAttributes. It copies them into
 * the static DealerInfo and replaces the app's main page with frmMain.
 */
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using FenviLix.Views.Password;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Entry = Xamarin.Forms.Entry;

namespace FenviLix
{
    public class frmLogin : ContentPage
    {
        Entry edtUsername;
        Entry edtPassword;

        Image imgShowPass;
        StackLayout lytShowPass;

        Image imgRememberCheck;
        StackLayout lytRemember;

        Image imgLoginButton;

        ActivityIndicator progressBar;

        Label lblStatus;
        Label lblVersion;
        Label forgotPwd;
        TapGestureRecognizer frgtPwd;
        StackLayout mainContainer;
        ContainerFrame loginContainer;

        /// <summary>
        /// Mirrors the Show Password checkbox; false matches the "unmark.png" image and the masked
        /// password entry set up in SetupUserInterface.
        /// </summary>
        bool flag_showPass = false;
        /// <summary>
        /// Mirrors Remember Me; true matches the initial "mark.png" image, and the current value is
        /// passed to every Authenticate call.
        /// </summary>
        bool flag_remember = true;
        /// <summary>
        /// Filled from the saved credentials before SetupUserInterface runs, so the entries start
        /// with the stored username and password.
        /// </summary>
        string _username;
        string _password;

        /// <summary>
        /// Local database used only to look up and insert DealerAttributes rows during login.
        /// </summary>
        SQLite.SQLiteConnection defaultConn;

        public frmLogin()
        {
            defaultConn = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            NavigationPage.SetHasNavigationBar(this, false);
            // Index 0 is taken as the username and index 1 as the password.
            var credentials = DependencyService.Get<ILoginInterface>().getUserCredential();
            _username = credentials[0];
            _password = credentials[1];
            SetupUserInterface();
            // lblVersion exists only after SetupUserInterface, so the version text can be set only
            // after that call.
            lblVersion.Text = DependencyService.Get<IDeviceInfo>().getVersion();
            if (ApplicationSettings.environment == Environment.Development)
            {
                lblVersion.Text += "_Dev";
            }
            // Must run after SetupUserInterface because it adds gesture recognizers to controls
            // created there.
            SetupEventHandlers();
        }
        void SetupUserInterface()
        {
            Image img = new Image()
            {
                Source = ImageSource.FromFile("asian_paint_logo.png"),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 150,
                HeightRequest = 50,
            };

            Image pal = new Image()
            {
                Source = ImageSource.FromFile("awazlogo.png"),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 200,
                HeightRequest = 50,
            };
            StackLayout logoContainer = new StackLayout()
            {
                Children = { new BoxView(){Color = Color.Transparent,HeightRequest=20},
                img,new BoxView(){Color= Color.Transparent,HeightRequest = 15},pal}
            };
            // The tap that opens password recovery is attached later in SetupEventHandlers.
            forgotPwd = new UnderlineLable() { Style = Styles.URLStyle, Text = "Change / Forgot Password" };
            Image lockImg = new Image()
            {

                Source = ImageSource.FromFile("login_icon.png"),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 70,
                HeightRequest = 70
            };
            // Width leaves an 80-unit margin, e.g. a screen width of 360 gives 280, with 120 as
            // the minimum.
            edtUsername = new MyEntry()
            {
                Text = _username,
                Placeholder = "Username",
                WidthRequest = Values.screen_width - 80,
                MinimumWidthRequest = 120
            };
            edtPassword = new MyEntry()
            {
                Text = _password,
                Placeholder = "Password",
                IsPassword = true,
                WidthRequest = Values.screen_width - 80,
                MinimumWidthRequest = 120
            };

            imgShowPass = new Image()
            {
                Source = ImageSource.FromFile("unmark.png"),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20,
                HeightRequest = 20
            };
            Label labelShowPass = new Label()
            {
                Text = "Show Password",
                FontSize = Values.vSmall
            };
            lytShowPass = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(30, 0, 0, 0),
                Children = { imgShowPass, labelShowPass }
            };
            imgRememberCheck = new Image()
            {
                Source = ImageSource.FromFile("mark.png"),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20,
                HeightRequest = 20
            };
            Label labelRemember = new Label()
            {
                Text = "Remember Me",
                FontSize = Values.vSmall
            };
            lytRemember = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(30, 0, 0, 0),
                Children = { imgRememberCheck, labelRemember }
            };
            StackLayout lytCheck_container = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = { lytShowPass, lytRemember }
            };
            // The button image takes a third of the screen width, e.g. 360 gives 120.
            imgLoginButton = new Image()
            {
                Source = ImageSource.FromFile("login_bt.png"),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = Values.screen_width / 3
            };
            loginContainer = new ContainerFrame()
            {
                HasShadow = true,
                Padding = new Thickness(30, 10, 30, 10),
                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Children = {
                    lockImg,
                    new StackLayout(){
                        Orientation = StackOrientation.Horizontal,
                        Children = { new Image() {
                            Source = ImageSource.FromFile("user_icon.png"),HeightRequest = 30,
                            WidthRequest = 30} ,edtUsername}
                    },new StackLayout(){
                        Orientation = StackOrientation.Horizontal,
                        Children = { new Image() {
                            Source = ImageSource.FromFile("password_icon.png"),HeightRequest = 30,
                            WidthRequest = 30} ,edtPassword}
                    },
                    new BoxView(){Color = Color.Transparent,HeightRequest = 10},
                lytCheck_container,
                    forgotPwd,new BoxView(){Color = Color.Transparent,HeightRequest = 10},
                    imgLoginButton
                    }
                }
            };



            lblVersion = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "",
                FontSize = Values.SmallFont,
                TextColor = Color.Black
            };

            lblStatus = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "",
                FontSize = Values.SmallFont,
            };

            mainContainer = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10),
                Children = { logoContainer, loginContainer, lblVersion, lblStatus }
            };

            Content = new ScrollView() { Content = mainContainer };
            BackgroundImage = "login_bg.png";
            progressBar = new ActivityIndicator() { IsVisible = true, IsRunning = true, HeightRequest = 50, WidthRequest = 50 };

        }

        void SetupEventHandlers()
        {
            //Making Show Password Checkbox functional
            TapGestureRecognizer showPassTap = new TapGestureRecognizer();
            // Each tap flips the flag, swaps the checkbox image and toggles masking, so image,
            // flag and entry stay in step.
            showPassTap.Tapped += (sender, e) =>
            {
                if (!flag_showPass)
                {
                    imgShowPass.Source = ImageSource.FromFile("mark.png");
                    edtPassword.IsPassword = false;
                    flag_showPass = true;
                }

                else
                {
                    imgShowPass.Source = ImageSource.FromFile("unmark.png");
                    edtPassword.IsPassword = true;
                    flag_showPass = false;
                }

            };
            lytShowPass.GestureRecognizers.Add(showPassTap);



            //Making Remember Me Checkbox functional
            TapGestureRecognizer rememberCheckTap = new TapGestureRecognizer();
            // Only the flag and image change here; the flag's value is read when the login button
            // is tapped.
            rememberCheckTap.Tapped += (sender, e) =>
            {
                if (!flag_remember)
                {
                    imgRememberCheck.Source = ImageSource.FromFile("mark.png");
                    flag_remember = true;
                }
                else
                {
                    imgRememberCheck.Source = ImageSource.FromFile("unmark.png");
                    flag_remember = false;
                }
            };
            lytRemember.GestureRecognizers.Add(rememberCheckTap);

            TapGestureRecognizer loginButtonTap = new TapGestureRecognizer();
            // Runs the whole sign-in flow; any early return leaves the user on this page.
            loginButtonTap.Tapped += async (sender, e) =>
            {
                // Exceptions from the press animation are swallowed so a failed animation never
                // stops the login attempt.
                try
                {
                    await imgLoginButton.ScaleTo(0.9, 100, Easing.Linear);
                    await imgLoginButton.ScaleTo(1, 100, Easing.BounceIn);
                }
                catch (Exception)
                {
                    //Do Nothing
                }
                if (validate())
                {
                    if (ConnectivityService.IsConnected)
                    {
                        // Trimmed values are used for authentication, token requests and the
                        // database lookup; validate has already rejected null or empty text.
                        string username = edtUsername.Text.Trim();
                        string password = edtPassword.Text.Trim();
                        DialogService.ShowLoading("Signing In...");
                        int result = 0;
                        //Trying for maximum 5 times in case of failure.
                        for (int i = 0; i < 5; i++)
                        {
                            // Each attempt overwrites result, so after the loop it holds 1 on an
                            // early success, otherwise the value of the fifth attempt, and a -1
                            // from an earlier try is kept only if the last try also returns -1.
                            result = await Login_Service.Authenticate(username, password, flag_remember);

                            //Break if received 1=>Login Succesful.

                            if (result.Equals(1))
                                break;
                        }
                        DialogService.HideLoading();


                        // -1 gets its own message; any other non-1 result, such as 0, falls to the
                        // final else branch.
                        if (result.Equals(-1))
                        {
                            DialogService.ShowError("Error in Authentication", 2000);
                            return;
                        }
                        //Hadling Success and failure result properly
                        else if (result == 1)
                        {

                            // Awaited before the attribute lookup; failures are caught inside and
                            // shown as a toast, and the login continues.
                            await CreateHybrisConnection(username, password);

                            // Stores the ten-digit form, e.g. "12345" becomes "0000012345";
                            // PadLeft leaves names of ten or more characters unchanged.
                            Preferences.username = username.PadLeft(10, '0');
                            var table = defaultConn.Table<DealerAttributes>();
                            // Exact match on the typed or ten-digit padded name: a stored username
                            // of "0000012345" matches the typed "12345".
                            string paddedUsername = username.PadLeft(10, '0');
                            var validation = table.Where(attribs => attribs.Username == username || attribs.Username == paddedUsername);
                            // No local row for either form of the name means the attributes come
                            // from the online service; if that fails, the handler returns and
                            // stays on the login page.
                            if (validation.Count() == 0)
                            {
                                if (!await FetchAndHandleAttributes(username.PadLeft(10, '0'), password))
                                    return;
                            }
                            else
                            {
                                // If more than one row matches, the first is used.
                                var attribs = validation.First();

                                DealerInfo.lastLogin = attribs.LastLogin.ToString(Values.DateTimeFormat);
                                DealerInfo.displayName = attribs.dealerName;
                                DealerInfo.dealerCode = attribs.dealerCode.Trim();
                                DealerInfo.territoryCode = attribs.territoryCode.Trim();
                                DealerInfo.salesOffice = attribs.salesOfficeCode.Trim();
                                DealerInfo.plantCode = attribs.plantCode.Trim();
                                DealerInfo.state = attribs.state.Trim();
                                // The dealer type comes from the platform login service, not from
                                // the stored row.
                                DealerInfo.dealerType = DependencyService.Get<ILoginInterface>().getDealerType();
                            }


                            GASCall.Track_App_Page("Login");
                            // The password entry is cleared before the root page is replaced;
                            // setting MainPage also removes this page from the navigation stack.
                            edtPassword.Text = "";
                            Application.Current.MainPage = new frmMain();
                        }
                        else
                        {
                            // Reached for results other than 1 and -1.
                            DialogService.HideLoading();
                            DialogService.ShowError("Login failed, Retry!", 1000);
                        }


                    }
                    else
                    {
                        DialogService.ShowError("Please check internet connection", 2000);
                    }

                }

            };
            imgLoginButton.GestureRecognizers.Add(loginButtonTap);
            frgtPwd = new TapGestureRecognizer();
            frgtPwd.Tapped += async (sender, e) =>
            {

                // Opens the OTP screen on this page's navigation stack.
                await Navigation.PushAsync(new OTPGeneration());
            };

            forgotPwd.GestureRecognizers.Add(frgtPwd);
        }

        /// <summary>
        /// Fetches dealer attributes online, retrying once with a zero-padded username; a
        /// successful fetch fills DealerInfo and stores the row.
        /// </summary>
        async Task<bool> FetchAndHandleAttributes(string username, string password)
        {
            // lblStatus shows progress text only while each fetch is awaited and is cleared right
            // after.
            lblStatus.Text = "Loading Attributes...";
            var attribs = await Attribute_Service.fetchAttribsOnline(username, password, "10");
            lblStatus.Text = "";
            if (attribs == null)
            {
                //When user types username directly, it will fetch its attributes only if pressed Login Button
                //In such case username historically is edtUsername.Text.Padleft('0' ,10)
                //For ensuring that username is capable of fetching its attributes, first add 10 digits to username
                int temp;
                // Only purely numeric names shorter than ten characters are zero-padded, e.g.
                // "12345" becomes "0000012345"; other names are retried unchanged.
                if (int.TryParse(username, out temp) && username.Length < 10)
                {
                    while (username.Length != 10)
                    {
                        username = '0' + username;
                    }
                }
                //saving the username for later use.
                Preferences.username = username;
                lblStatus.Text = "Reloading Attributes...";
                // When this second fetch succeeds DealerInfo is filled and the row inserted below.
                attribs = await Attribute_Service.fetchAttribsOnline(username, password, "10");
                lblStatus.Text = "";
                if (attribs == null)
                {
                    DialogService.WarnToast("Attributes", "Unable to fetch attributes at the moment, please try later!", 3000);
                    return false;
                }

            }
            // The same fields and trimming as the cached branch of the login handler, so
            // DealerInfo looks the same whichever path filled it.
            DealerInfo.lastLogin = attribs.LastLogin.ToString(Values.DateTimeFormat);
            DealerInfo.displayName = attribs.dealerName;
            DealerInfo.dealerCode = attribs.dealerCode.Trim();
            DealerInfo.territoryCode = attribs.territoryCode.Trim();
            DealerInfo.salesOffice = attribs.salesOfficeCode.Trim();
            DealerInfo.plantCode = attribs.plantCode.Trim();
            DealerInfo.state = attribs.state.Trim();

            // Saving the row lets the next login with this name find it in the local table and
            // skip the online fetch.
            defaultConn.Insert(attribs);
            return true;

        }

        bool validate()
        {
            // Null and empty text are rejected alike; whitespace-only input passes here and
            // becomes empty after trimming in the caller.
            if (edtUsername.Text == string.Empty || edtPassword.Text == string.Empty || edtUsername.Text == null || edtPassword.Text == null)
            {
                DialogService.WarnToast("Warning", "Please enter Username and Password", 2000);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets a bearer token, then uses it with the user's credentials to get an access token.
        /// Each token is stored through ILoginInterface and in Values. Any exception ends with a
        /// toast, not a thrown error, so the caller goes on either way.
        /// </summary>
        private async Task CreateHybrisConnection(string username, string password)
        {
            DialogService.ShowLoading("Creating backend connection");
            try
            {
                HybrisBearerToken BearerToken = await App.SapClient.GetHybrisBearerToken();
                // The bearer token is stored before the access-token request, so it stays stored
                // even if that second request fails.
                DependencyService.Get<ILoginInterface>().setBearerToken(BearerToken.access_token);
                HybrisAccessToken AccessToken = await App.SapClient.GetHybrisAccessToken(BearerToken.access_token, username, password);
                // The refresh token is saved only through the platform service; Values keeps just
                // the access token.
                DependencyService.Get<ILoginInterface>().setAccessToken(AccessToken.access_token, AccessToken.refresh_token);
                Values.HybrisBearerToken = BearerToken.access_token;
                Values.HybrisAccessToken = AccessToken.access_token;
                DialogService.HideLoading();
                DialogService.HideLoading();
            }
            catch(Exception)
            {
                DialogService.Toast("Connection failed. Please try again later",2000);
                DialogService.HideLoading();
            }
        }
    }
}
