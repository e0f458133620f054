/*
 * Shows a dealer's schemes for a chosen month and year, with a summed total of their CN_AMOUNT
 * values and a tap-through to each scheme's details. The constructor builds the layout, fills the
 * year and month pickers and opens the dealer's SQLite connection. It then shows any cached
 * Schemes rows at once and, when online, fetches fresh data for the current filters. The pickers
 * only update YearFilter and MonthFilter. A fetch runs only when the GO button or the toolbar
 * refresh image is tapped. Fetch results replace the cached table only when the selected month and
 * year are the current ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using FenviLix.Services;
using Xamarin.Forms.Xaml;
using SQLite;
using System.Text.RegularExpressions;

namespace FenviLix
{
	/// <summary>
	/// Status views such as the progress bar, no-data label, error label and no-internet view are
	/// shared with the base page and inserted into or removed from MainStack by position as state
	/// changes.
	/// </summary>
	public class SchemesPage : BaseReportPage
    {
        Label lblTotalCN;
        ListView lstSchemes;

        string YearFilter { get; set; }
        string MonthFilter { get; set; }
        MyCustomPicker pkrYear, pkrMonth;

        StackLayout MainStack;

        private Label lblLastUpdated;
        private Button btnGo;

        /// <summary>
        /// In the initial MainStack order, index 5 is lblLastUpdated, so status views inserted here
        /// appear just below the total CN bar.
        /// </summary>
        int LAST_POSITION = 5;
        string LAST_UPDATED_MSG = "Last Updated On : ";
        private ContentView TotalCN;
        string HEADER_TEMPLATE = "Total CN Amount : ";
        private PopupLayout relLayout;
        private SchemeDetailsPage sDetails;
        SQLite.SQLiteConnection conn;

        public SchemesPage()
        {
            toolbar = new ReportToolBar("Schemes");

            // The order matters: PopulateData needs the pickers created by SetupUserInterface, and
            // it sets the filters the fetch below reads.
            SetupUserInterface();
            SetupEventHandlers();
            PopulateData();
            // The connection must be open before any FetchSchemeReport call, because a fetch for
            // the current month writes into this table.
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
            
            var q = conn.Table<Schemes>();
            if (q.Count() == 0)
            {
                if (ConnectivityService.IsConnected)
                {
                    FetchSchemeReport(MonthFilter, YearFilter);
                }
                else
                {
                    MainStack.Children.Insert(LAST_POSITION, noInternet);
                }
            }
            else
            {
                List<Schemes> data = new List<Schemes>();
                Schemes itm = null;
               
                // After the loop, itm holds the last row, so the "last updated" text comes from
                // the final cached record; the else branch guarantees at least one row.
                foreach (Schemes s in q)
                {
                    itm = s;
                    data.Add(s);
                }

                lblLastUpdated.Text = LAST_UPDATED_MSG + itm.LastUpdated.ToString();
                PopulateHeader(data);
                lstSchemes.ItemsSource = data;

                // Cached rows stay on screen while the refresh runs, and offline the no-internet
                // view is added beneath them.
                if (ConnectivityService.IsConnected)
                {
                    FetchSchemeReport(MonthFilter, YearFilter);
                }
                else
                {
                    MainStack.Children.Insert(LAST_POSITION, noInternet);
                }
            }
            GASCall.Track_App_Page("Schemes");
        }

        private void PopulateData()
        {
            // The year picker offers only the current year and the one before it, with the current
            // year at index 0.
            pkrYear.Items.Add(DateTime.Now.Year.ToString());
            pkrYear.Items.Add((DateTime.Now.Year - 1).ToString());
            foreach (string m in Strings.months)
            {
                pkrMonth.Items.Add(m);
            }
            // Defaults to the current year and the current month in Strings.months, and both filters
            // are read from these indexes right after.
            pkrYear.SelectedIndex = 0;
            pkrMonth.SelectedIndex = DateTime.Now.Month - 1;

            // Keeps the last two characters of a four-character year item, and the first three
            // letters of the month name; together these build the request key and the SCHEME_ID
            // pattern.
            YearFilter = pkrYear.Items[pkrYear.SelectedIndex].Substring(2, 2);
            MonthFilter = pkrMonth.Items[pkrMonth.SelectedIndex].Substring(0, 3);
        }

        /// <summary>
        /// Runs fire-and-forget from the constructor and the handlers, so callers continue before
        /// the results arrive. Any exception ends the run inside the catch, which removes the
        /// progress bar and shows an error message.
        /// </summary>
        async void FetchSchemeReport(string mon, string yr)
        {

            try
            {

                MainStack.Children.Insert(LAST_POSITION, pb);
                // The service key is the upper-cased month, a dash, then the two-digit year, for
                // example "MAR-" followed by the year's last two digits.
                string by = mon.ToUpper() + "-" + yr;
                // Removing a leftover no-data label here lets the progress bar show alone while
                // the request is pending.
                if (MainStack.Children.Contains(lblNoData))
                {
                    MainStack.Children.Remove(lblNoData);
                }

                List<Schemes> data1 = await ReportServices.getSchemes(by);

                if (data1 == null)
                {
                    MainStack.Children.Remove(pb);
                    DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
                    return;
                }
                // An empty reply clears the total and list, and shows the no-data label at index
                // 2, between the filter grid and the column headers; RemoveOtherMessages has
                // already taken the progress bar away.
                if (data1.Count == 0)
                {
                    RemoveOtherMessages();
                    ClearHeader();
                    MainStack.Children.Insert(2, lblNoData);
                    lstSchemes.ItemsSource = null;
                    return;
                }
                RemoveOtherMessages();
                // The pattern needs the month text, then any run of letters, digits, parentheses,
                // asterisks or whitespace, then the two-digit year, matched case-insensitively
                // anywhere in SCHEME_ID. This filters out rows from other periods in the reply.
                string regex = string.Format("{0}[(a-zA-Z)*]*(\\s)*[(0-9)*]*{1}", mon, yr);

                List<Schemes> data = data1.Where(s => Regex.IsMatch(s.SCHEME_ID, regex, RegexOptions.IgnoreCase)).ToList();
                if (data.Count > 0)
                {
                    // The cache is cleared and refilled below only for the current month, so
                    // viewing any other month leaves the local table as it was.
                    Schemes itm = null;


                    // If the cache is not rewritten, the "last updated" time comes from the first
                    // unfiltered record; otherwise the loop below overwrites itm with the last
                    // cached row.
                    itm = data1[0];
                    // MonthFilter comes from the first three characters of a Strings.months entry
                    // and is compared by exact string equality with the culture's abbreviated
                    // month name, so the cache is written only when the two spell the month the
                    // same way.
                    if (mon == DateTime.Now.ToString("MMM"))
                    {
                        if (yr == DateTime.Now.ToString("yy"))
                        {
                            // Deleting before inserting keeps the table holding only the latest
                            // current-month results, which the constructor reads on the next
                            // visit.
                            conn.DeleteAll<Schemes>();

                            foreach (Schemes s in data)
                            {
                                itm = s;
                                conn.Insert(s);
                            }
                        }
                    }
                    lblLastUpdated.Text = LAST_UPDATED_MSG + itm.LastUpdated.ToString();
                    PopulateHeader(data);
                    lstSchemes.ItemsSource = data;
                }
                else
                {
                    RemoveOtherMessages();
                    ClearHeader();

                    MainStack.Children.Insert(2, lblNoData);
                    lstSchemes.ItemsSource = null;
                }

                // This final removal is reached only on the matched and unmatched paths; the null
                // and empty paths return earlier and remove the progress bar themselves.
                MainStack.Children.Remove(pb);
            }
            catch (Exception ex)
            {
                if (MainStack.Children.Contains(pb))
                {
                    MainStack.Children.Remove(pb);
                }
                DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
            }

        }

        /// <summary>
        /// Each removal is guarded by Contains, so the method can run whatever mix of status views
        /// is present, including none.
        /// </summary>
        private void RemoveOtherMessages()
        {
            if (MainStack.Children.Contains(lblError))
            {
                MainStack.Children.Remove(lblError);
            }
            if (MainStack.Children.Contains(lblNoData))
            {
                MainStack.Children.Remove(lblNoData);
            }
            if (MainStack.Children.Contains(pb))
            {
                MainStack.Children.Remove(pb);
            }
            if (MainStack.Children.Contains(noInternet))
            {
                MainStack.Children.Remove(noInternet);
            }
        }

        /// <summary>
        /// A CN_AMOUNT that does not parse as a double is left out of the total.
        /// </summary>
        private void PopulateHeader(List<Schemes> data)
        {
            // Showing the bar is undone by ClearHeader, which the empty paths call so a stale
            // total never stays visible.
            TotalCN.IsVisible = true;
            double totalAmount = 0;

            foreach (Schemes rcpt in data)
            {
                double amount;
                if (double.TryParse(rcpt.CN_AMOUNT, out amount))
                {
                    totalAmount += amount;
                }
            }

            // The total is appended with the default double formatting, and an empty list gives a
            // total of 0.
            lblTotalCN.Text = HEADER_TEMPLATE + totalAmount;
        }

        private void ClearHeader()
        {
            TotalCN.IsVisible = false;
            lblTotalCN.Text = "";
        }

        private void SetupUserInterface()
        {
            // Two pickers at 40% and the GO button at 20% each lose 10 units. On a 400-wide screen
            // that gives columns of 150, 150 and 70, totalling 370.
            double pickerWidth = Values.screen_width * 0.4 - 10;
            double goWidth = Values.screen_width * 0.2 - 10;
            this.Title = "Schemes";


            //create style
            var pickerStyle = new Style(typeof(Xamarin.Forms.Picker))
            {
                Setters = {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = pickerWidth },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 30 },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            };

            Label lblYear = new Label
            {
                Text = "Year :",
                FontSize = Values.SmallFont,
                VerticalOptions = LayoutOptions.Center
            };
            pkrYear = new MyCustomPicker
            { Style = pickerStyle, Title = "Select Year" };

            Label lblMonth = new Label
            {
                Text = "Month :",
                FontSize = Values.SmallFont,
                VerticalOptions = LayoutOptions.Center
            };
            pkrMonth = new MyCustomPicker
            { Style = pickerStyle, Title = "Select Month" };

            btnGo = new Button()
            {
                Text = "GO",
                FontSize = Values.SmallFont,
                TextColor = Color.White,
                BackgroundColor = Colors.goColor
            };

            Grid filterGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = {
                    	new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto}
                	},
                ColumnDefinitions = {
                    	new ColumnDefinition {Width = new GridLength (pickerWidth, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength (pickerWidth, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength (goWidth, GridUnitType.Absolute)}
                	},
                RowSpacing = 0
            };

            // Labels sit in row 0 above their pickers in row 1, and GO shares row 1 so it lines up
            // with the pickers.
            filterGrid.Children.Add(lblYear, 0, 0);
            filterGrid.Children.Add(lblMonth, 1, 0);
            filterGrid.Children.Add(pkrYear, 0, 1);
            filterGrid.Children.Add(pkrMonth, 1, 1);
            filterGrid.Children.Add(btnGo, 2, 1);


            lblTotalCN = new Label
            {
                Text = "",
                TextColor = Color.White,
                XAlign = TextAlignment.End
            };


            Label _lblCNNo = new Label
            {
                Text = "CN No."
            };
            _lblCNNo.Style = Styles.headerText;
            Label _lblCNDate = new Label
            {
                Text = "CN Date"
            };
            _lblCNDate.Style = Styles.headerText;
            Label _lblCNAmt = new Label
            {
                Text = "Amount"
            };
            _lblCNAmt.Style = Styles.headerText;


            // No column definitions are given, so the three header labels share the row in the
            // grid's default columns.
            var HeaderGrid = new Grid
            {
                BackgroundColor = Colors.titleBG,
                RowDefinitions = {
                    	new RowDefinition {Height = 20}
                	},
            };
            HeaderGrid.Children.Add(_lblCNNo, 0, 0);
            HeaderGrid.Children.Add(_lblCNDate, 1, 0);
            HeaderGrid.Children.Add(_lblCNAmt, 2, 0);


            StackLayout headerGrid = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 4),
                BackgroundColor = Colors.subtitleBG,
                Orientation = StackOrientation.Vertical,
                Children ={
					HeaderGrid
				}
            };

            // The inner ContentView pads the total label, and the outer one spans the screen width
            // with the subtitle background.
            this.TotalCN = new ContentView
            {
                WidthRequest = Values.screen_width,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.subtitleBG,
                Content = new ContentView { Padding = new Thickness(15, 5), Content = lblTotalCN }
            };



            lstSchemes = new ListView
            {
                ItemsSource = null,
                ItemTemplate = new DataTemplate(typeof(Schemes_Item)),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };


            lblLastUpdated = new Label()
            {
                FontSize = Values.SmallFont,
                TextColor = Color.Black
            };

            // The child order here fixes the indexes the status views rely on: lblNoData goes in
            // at 2 and the other status views at LAST_POSITION.
            MainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { 
					toolbar,
                    filterGrid,
                    headerGrid,
                    lstSchemes,
                    TotalCN,
                    lblLastUpdated,
                    new BoxView {
						Color = Color.Transparent,
						HeightRequest = Values.BottomMargin
					}
                }
            };
            this.relLayout = new PopupLayout
            {
                Content = this.MainStack,

            };

            Content = relLayout;
            this.BackgroundImage = "dashboard_bg.png";
        }

        void SetupEventHandlers()
        {
            // The tapped row's SCHEME_ID is used as the detail key. The loading dialog is hidden
            // before the result is checked, so it closes on both outcomes.
            lstSchemes.ItemTapped += async (sender, e) =>
            {
                Schemes item = e.Item as Schemes;

                if (item == null)
                    return;

                string CN_ID = item.SCHEME_ID;

                DialogService.ShowLoading("Loading details...");

                List<SchemeDetail> data = await ReportServices.getSchemeDetail(CN_ID);
                DialogService.HideLoading();
                // A null result means the detail request failed; the page then stays put and shows
                // a retry toast.
                if (data != null)
                {
                    sDetails = new SchemeDetailsPage(data);
                    await Navigation.PushModalAsync(sDetails);
                }
                else
                {
                    DialogService.Toast("Unable to fetch detail, please retry!", 2000);
                }
            };

            // GO uses whatever the pickers last stored in the filters. Offline, the guard prevents
            // a second no-internet view being stacked.
            btnGo.Clicked += (sender, e) =>
            {
                if (ConnectivityService.IsConnected)
                {
                    FetchSchemeReport(MonthFilter, YearFilter);
                }
                else
                {
                    if (!MainStack.Children.Contains(noInternet))
                    {
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                    }
                }
            };


            var tapRef = new TapGestureRecognizer();
            // Refresh behaves like GO but also announces itself with a toast before fetching.
            tapRef.Tapped += (sender, e) =>
            {
                if (ConnectivityService.IsConnected)
                {
                    DialogService.Toast("Refreshing Schemes", 2000);
                    FetchSchemeReport(MonthFilter, YearFilter);
                }
                else
                {
                    if (!MainStack.Children.Contains(noInternet))
                    {
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                    }

                }
            };
            toolbar.imgRefresh.GestureRecognizers.Add(tapRef);

            // Changing a picker only records the new filter value; nothing is fetched until GO or
            // refresh is tapped.
            pkrYear.SelectedIndexChanged += (sender, e) =>
            {
                YearFilter = pkrYear.Items[pkrYear.SelectedIndex].Substring(2, 2);
            };

            pkrMonth.SelectedIndexChanged += (sender, e) =>
            {
                MonthFilter = pkrMonth.Items[pkrMonth.SelectedIndex].Substring(0, 3);
            };
        }
    }

    public class MyEntry : Entry
    {
        public MyEntry()
        {
        }
    }
    public class MyStack : StackLayout
    {
        public MyStack()
        {
        }
    }
    public class MyPicker : Picker
    {
        public MyPicker()
        {
        }
    }

    /// <summary>
    /// Unlike the three empty subclasses above it, this date picker centers itself vertically by
    /// default.
    /// </summary>
    public class MyDatePicker : DatePicker
    {
        public MyDatePicker()
        {
            this.VerticalOptions = LayoutOptions.Center;
        }
    }
}
