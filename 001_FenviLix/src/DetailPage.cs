/*
 * Hosts the main signed-in screen for a dealer: a toolbar, a login-time label, three tab images, a
 * dealer picker, and one swappable content view below them. Tapping a tab, choosing a dealer or
 * tapping refresh all remove the child at slot pageIndex of mainContainer and insert one of three
 * views held in static fields, so every DetailPage instance shares those views. Choosing a dealer
 * updates DealerInfo.dealerCode, looks up a display name in the local Attribs table, fetches or
 * creates a cart ID, and rebuilds all three views. The picker list comes from ParentSister rows in
 * the local SQLite database and is synced from DashboardServices. Logout clears dealer state
 * before returning to the login page.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using FenviLix.Models;
using SQLite;
using System.Threading.Tasks;
using System.Linq;
using FenviLix.Services;
using System.Net.Http.Headers;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix
{
    public class DetailPage : BasePage
    {
        private Label lblPicker;
        private Label lblDate;
        /// <summary>
        /// Starts disabled with the title "Loading..." and is only enabled by populateSisters once
        /// the dealer list is filled.
        /// </summary>
        private MyPicker picker;
        public StackLayout mainContainer;
        public Image imgDashboard, imgAlerts, imgReports;
        public TapGestureRecognizer dashboardClick;
        public TapGestureRecognizer alertClick;

        /// <summary>
        /// Slot of the swappable view in mainContainer. SetupUserInterface puts the toolbar, date
        /// row, tab images and picker row at slots 0 to 3, so the content view is the fifth child.
        /// Changing the number of fixed children means changing this value, or RemoveAt would drop
        /// a fixed control.
        /// </summary>
        private const int pageIndex = 4;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (DealerInfo.dealerCode != null)
            {
                // IndexOf gives -1 when the current dealer code is not among the picker items. Any
                // exception from the assignment is reported as the dealer not being found. A
                // changed index raises SelectedIndexChanged, which fetches a cart and rebuilds the
                // views for that dealer.
                var pickerIndex = picker.Items.IndexOf(DealerInfo.dealerCode);
                try
                {
                    picker.SelectedIndex = pickerIndex;
                }
                catch (Exception dsf)
                {
                    DialogService.ShowError("Dealer Not found!", 2000);
                }
            }
        }

        /// <summary>
        /// Opens the shared "dealerapp" database, which holds Attribs, ParentSister and the tables
        /// cleared on logout; conn below is opened for the dealer code current at construction.
        /// </summary>
        private SQLiteConnection defaultConn;
        private SQLiteConnection conn;
        /// <summary>
        /// Static, so every DetailPage and every caller of the Dashboard, Alerts and Reports
        /// properties see the same instances; CreatePages, ReloadPages and RefreshData replace
        /// them.
        /// </summary>
        private static viewDashboard _dashboard;
        private static viewAlert _alerts;
        private static viewReport _reports;
        public ToolBar toolbar = new ToolBar();

        /// <summary>
        /// Shows a supplied view in the content slot without calling CreatePages or PopulateData.
        /// The tab handlers then insert whichever views the static fields already hold, and the
        /// picker keeps its "Loading..." state.
        /// </summary>
        public DetailPage(ContentView activeView)
        {
            defaultConn = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
            SetupUserInterface();
            SetupEventHandlers();
            mainContainer.Children.Add(activeView);
        }

        /// <summary>
        /// Order matters: the controls must exist before handlers attach to them, and CreatePages
        /// must run before _dashboard is added. PopulateData starts the sister load, which is async
        /// void, so the constructor returns before the picker is filled.
        /// </summary>
        public DetailPage()
        {
            defaultConn = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
            SetupUserInterface();
            SetupEventHandlers();
            CreatePages();
            mainContainer.Children.Add(_dashboard);
            Values.ActivePage = Values.Page.Dashboard;
            PopulateData();
        }

        public static viewDashboard Dashboard
        {
            get
            {
                return _dashboard;
            }
        }

        public static viewAlert Alerts
        {
            get
            {
                return _alerts;
            }
        }

        public static viewReport Reports
        {
            get
            {
                return _reports;
            }
        }

        /// <summary>
        /// Each view is rebuilt from scratch; only the dashboard takes the dealer code, read from
        /// DealerInfo at call time, so call this after dealerCode is updated.
        /// </summary>
        private void CreatePages()
        {
            _dashboard = new viewDashboard(DealerInfo.dealerCode);
            _alerts = new viewAlert();
            _reports = new viewReport();
        }

        private void SetupUserInterface()
        {
            // Shows the current time at first; PopulateData replaces it with DealerInfo.lastLogin
            // when the parameterless constructor runs.
            lblDate = new Label()
            {
                FontSize = Values.SmallFont,
                TextColor = Xamarin.Forms.Color.Gray,
                Text = "Logged In @ " + DateTime.Now.ToString(Values.DateTimeFormat)
            };

            var lblContainer = new StackLayout()
            {
                Padding = new Thickness(Values.padding, 0, 0, 0),
                Children = {
                    lblDate
                }
            };

            // Each tab image gets a third of the screen width less 10; for example, a 360-wide
            // screen gives 110 per image.
            double div = Values.screen_width / 3 - 10;

            imgDashboard = new Image
            {
                Source = ImageSource.FromFile("dashboard_touch.png"),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = div
            };

            imgAlerts = new Image
            {
                Source = ImageSource.FromFile("alert.png"),
                WidthRequest = div
            };

            imgReports = new Image
            {
                Source = ImageSource.FromFile("report.png"),
                WidthRequest = div
            };

            var imgContainer = new StackLayout()
            {
                HorizontalOptions =
                    LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                Children = {
                    imgDashboard,
                    imgAlerts,
                    imgReports
                }
            };

            lblPicker = new Label()
            {
                TextColor = Xamarin.Forms.Color.Black,
                Text = "Trader Name",
                FontSize = Values.SmallFont,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            picker = new MyPicker()
            {
                Title = "Loading...",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = false
            };

            var pickerContainer = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(Values.padding, 0, 0, 0),
                Children = {
                    lblPicker,
                    picker
                }
            };

            // The order of these children fixes the slots that pageIndex relies on.
            mainContainer = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    toolbar,
                    lblContainer,
                    imgContainer,
                    pickerContainer
                }
            };

            Content = mainContainer;
            BackgroundImage = "dashboard_bg.png";
        }

        private void SetupEventHandlers()
        {
            dashboardClick = new TapGestureRecognizer();
            // Each tab handler shows the "_touch" image for its own tab and plain images for the
            // other two, swaps the content slot, and records the tab in Values.ActivePage so
            // ReloadPages and RefreshData rebuild the right view.
            dashboardClick.Tapped += (object sender, EventArgs e) =>
            {
                imgAlerts.Source = ImageSource.FromFile("alert.png");
                imgReports.Source = ImageSource.FromFile("report.png");
                imgDashboard.Source = ImageSource.FromFile("dashboard_touch.png");

                mainContainer.Children.RemoveAt(pageIndex);
                mainContainer.Children.Insert(pageIndex, Dashboard);
                Values.ActivePage = Values.Page.Dashboard;
            };

            alertClick = new TapGestureRecognizer();
            alertClick.Tapped += (object sender, EventArgs e) =>
            {
                imgDashboard.Source = ImageSource.FromFile("dashboard.png");
                imgReports.Source = ImageSource.FromFile("report.png");
                imgAlerts.Source = ImageSource.FromFile("alerts_touch.png");

                mainContainer.Children.RemoveAt(pageIndex);
                mainContainer.Children.Insert(pageIndex, Alerts);
                Values.ActivePage = Values.Page.Alerts;
            };

            var ordersClick = new TapGestureRecognizer();
            ordersClick.Tapped += (object sender, EventArgs e) =>
            {

                imgDashboard.Source = ImageSource.FromFile("dashboard.png");
                imgAlerts.Source = ImageSource.FromFile("alert.png");
                imgReports.Source = ImageSource.FromFile("report_touch.png");


                mainContainer.Children.RemoveAt(pageIndex);
                mainContainer.Children.Insert(pageIndex, Reports);
                // The Reports tab also warns when Values.order_error is set; the view is swapped
                // in either case.
                if (Values.order_error == true)
                {
                    DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
                }
                Values.ActivePage = Values.Page.Reports;
            };

            imgDashboard.GestureRecognizers.Add(dashboardClick);
            imgAlerts.GestureRecognizers.Add(alertClick);
            imgReports.GestureRecognizers.Add(ordersClick);

            picker.SelectedIndexChanged += async (object sender, EventArgs e) =>
            {
                // Setting SelectedIndex to -1 also raises this event; that selection names no
                // dealer and is skipped.
                if (picker.SelectedIndex < 0) return;
                var dealerCode = picker.Items[picker.SelectedIndex];
                // Stored before the lookups, so the dealer code stays changed even if the cart
                // request below throws.
                DealerInfo.dealerCode = dealerCode;

                try
                {
                    // Matches rows whose DealerCode contains the selected code. When any match,
                    // the first supplies the label text; otherwise the raw code is shown. Both
                    // paths then fetch a cart ID.
                    var queryAttrib = defaultConn.Table<Attribs>().Where(attribs => attribs.DealerCode.Contains(dealerCode));
                    var atribs = queryAttrib.Count();
                    Attribs a;
                    if (atribs == 0)
                    {
                        lblPicker.Text = dealerCode;
                        Values.Cart_ID = await GetCartID();
                    }
                    else
                    {
                        a = queryAttrib.First();
                        lblPicker.Text = a.Name;
                        Values.Cart_ID = await GetCartID();
                    }
                    // Runs only after the cart ID is set; an exception in the lookup or cart
                    // request skips the rebuild and shows the service error.
                    ReloadPages();

                }
                catch (Exception ex)
                {
                    DialogService.ShowError(Strings.SERVICE_ERROR_MSG, 2000);
                }
            };

            var refreshClick = new TapGestureRecognizer();
            refreshClick.Tapped += (object sender, EventArgs e) =>
            {
                // Refresh needs a connection; offline it shows an error and changes nothing.
                if (ConnectivityService.IsConnected == false)
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowError("Please check internet connection.", 2000);
                    return;
                }
                DialogService.Toast("Refreshing page...", 2000);
                // RefreshData rebuilds only the active view.
                RefreshData();
            };

            toolbar.imgRefresh.GestureRecognizers.Add(refreshClick);

            var logoutClick = new TapGestureRecognizer();
            logoutClick.Tapped += async (object sender, EventArgs e) =>
            {
                var logoutResponse = await DisplayAlert("Alert", "Do you really want to Logout?",
                    "Yes, Logout",
                    "No");

                if (logoutResponse)
                {
                    // The platform logout must report success before anything else happens; a
                    // false result leaves all state as it is and only shows a toast.
                    var logout_success = DependencyService.Get<ILoginInterface>().logout();
                    if (logout_success)
                    {
                        if (ConnectivityService.IsConnected)
                        {
                            DialogService.ShowLoading("Logging out, please wait...");
                            // A failed or throwing Unregister is ignored, so the dealer state
                            // below is cleared whether or not the server call succeeds.
                            try
                            {
                                if (await Login_Service.Unregister())
                                {
                                    DialogService.Toast("Logout successful", 1000);
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            DealerInfo.dealerType = "";
                            DealerInfo.dealerCode = "";
                            DealerInfo.displayName = "";
                            DealerInfo.contractorCode = "";
                            DealerInfo.plantCode = "";
                            DealerInfo.territoryCode = "";
                            DealerInfo.paymentTermCode = "";
                            DealerInfo.stpCode = "";
                            DealerInfo.stpName = "";
                            Values.PSOCart_ID = "";
                            DealerInfo.stpPlant = "";

                            // Removes cached STP, contractor and payment term rows from the shared
                            // database; ParentSister and Attribs rows are kept.
                            defaultConn.DeleteAll<STPData>();
                            defaultConn.DeleteAll<ContractorData>();
                            defaultConn.DeleteAll<PaymentTerms>();
                            DialogService.HideLoading();
                        }
                        // Reached on both the connected and offline paths; offline, the dealer
                        // fields and cached tables are left untouched before the login page
                        // replaces the root.
                        Application.Current.MainPage = new NavigationPage(new frmLogin());
                    }
                    else
                    {
                        DialogService.Toast("Logout unsuccessful!", 1000);
                    }
                }
            };
            toolbar.imgLogout.GestureRecognizers.Add(logoutClick);
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Called after a dealer change: all three static views are recreated for the new dealer,
        /// then the one matching Values.ActivePage goes in the content slot. An ActivePage outside
        /// these three cases leaves the old view on screen.
        /// </summary>
        private void ReloadPages()
        {
            CreatePages();
            switch (Values.ActivePage)
            {
                case Values.Page.Dashboard:
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Dashboard);
                    break;

                case Values.Page.Alerts:
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Alerts);
                    break;

                case Values.Page.Reports:
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Reports);
                    break;
            }
        }

        /// <summary>
        /// Unlike ReloadPages, only the active view is recreated; the other two keep their earlier
        /// instances until a dealer change.
        /// </summary>
        private void RefreshData()
        {
            switch (Values.ActivePage)
            {
                case Values.Page.Dashboard:
                    _dashboard = new viewDashboard(DealerInfo.dealerCode);
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Dashboard);
                    break;

                case Values.Page.Alerts:
                    _alerts = new viewAlert();
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Alerts);
                    break;

                case Values.Page.Reports:
                    _reports = new viewReport();
                    mainContainer.Children.RemoveAt(pageIndex);
                    mainContainer.Children.Insert(pageIndex, Reports);
                    break;
            }
        }

        private void PopulateData()
        {
            // Replaces the construction-time timestamp; populateSisters then fills the picker
            // asynchronously.
            lblDate.Text = "Logged In @ " + DealerInfo.lastLogin;
            lblPicker.Text = DealerInfo.displayName;
            populateSisters(DealerInfo.dealerCode);
        }

        /// <summary>
        /// The sister list is keyed by Preferences.username. With no cached rows, it comes from the
        /// service. With cached rows, the picker is filled from the cache first, and the service is
        /// then queried only to store new sisters in the database, not to add them to the picker.
        /// </summary>
        private async void populateSisters(string dealerCode)
        {
            var parentSistersInDB = defaultConn.Table<ParentSister>().Where(parentSisters => parentSisters.Username.Equals(Preferences.username));
            if (parentSistersInDB.Count() == 0)
            {
                var dealers = await DashboardServices.getSister();
                // A null service result leaves the picker disabled and empty.
                if (dealers == null)
                {
                    DialogService.ShowError("Somethin went wrong, restart!", 2000);
                }
                else
                {
                    // The current dealer is added and stored first, without an attribute check, so
                    // it becomes the first picker item. Other dealers are added only when
                    // fetchSisterAttribs finds or fetches their Attribs row; skipping the current
                    // code keeps it from appearing twice.
                    picker.Title = dealerCode;
                    picker.Items.Add(dealerCode);
                    defaultConn.Insert(new ParentSister()
                    {
                        Username = Preferences.username,
                        DEALER_CODE = dealerCode
                    });
                    foreach (ParentSister dealer in dealers)
                    {
                        if (dealer.DEALER_CODE != dealerCode)
                        {
                            var wasAdded = await fetchSisterAttribs(dealer.DEALER_CODE);
                            if (wasAdded)
                            {
                                picker.Items.Add(dealer.DEALER_CODE);
                                defaultConn.Insert(dealer);
                            }
                        }
                    }
                    picker.IsEnabled = true;
                    Values.isParentSisterLoaded = true;
                }
            }
            else
            {
                // The current dealer's own row, stored by the first branch, is part of this cached
                // list, so it is listed here when its attributes are available.
                picker.Title = dealerCode;
                foreach (var dealer in parentSistersInDB)
                {
                    var wasAdded = await fetchSisterAttribs(dealer.DEALER_CODE);
                    if (wasAdded)
                    {
                        picker.Items.Add(dealer.DEALER_CODE);
                    }
                }
                picker.IsEnabled = true;
                Values.isParentSisterLoaded = true;
                // Runs after the picker is enabled; a null result ends the sync without a message.
                var dealers = await DashboardServices.getSister();
                if (dealers == null) return;
                foreach (var dealer in dealers)
                {
                    // Checks for any ParentSister row with this dealer code, regardless of
                    // username.
                    var sisterInDB = defaultConn.Table<ParentSister>().Where(x => x.DEALER_CODE.Equals(dealer.DEALER_CODE)).Count();
                    if (sisterInDB==0)
                    {
                        var wasAdded = await fetchSisterAttribs(dealer.DEALER_CODE);
                        if (wasAdded)
                        {
                            defaultConn.Insert(dealer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when an Attribs row for the code is already cached, or was fetched and
        /// inserted. Returns false when the service returns null or any step throws. Callers use
        /// the result to decide whether a dealer goes into the picker or the database.
        /// </summary>
        private async Task<Boolean> fetchSisterAttribs(string dealerCode)
        {
            try
            {
                var query = defaultConn.Table<Attribs>().Where(attribs => attribs.DealerCode.Equals(dealerCode));
                if (query.Count() == 0)
                {
                    var attrib = new Attribs();
                    attrib = await DashboardServices.getAttributes(dealerCode);
                    if (attrib != null)
                    {
                        defaultConn.Insert(attrib);
                        return true;
                    }
                    return false;
                }
                return true;
            }
            catch (Exception exc)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the existing cart ID from OCCServices, or creates a cart and returns its code.
        /// Returns "0" when creation returns null. Exceptions from either call reach the caller; in
        /// the picker handler, that shows the service error.
        /// </summary>
        public async Task<String> GetCartID()
        {
            var cartID = await OCCServices.getCartID();
            if (cartID == null)
            {
                var response = await OCCServices.createCart();
                if (response == null)
                {
                    return "0";
                }
                else
                {
                    return response.code;
                }
            }
            else
            {
                return cartID;
            }
        }

    }
}
