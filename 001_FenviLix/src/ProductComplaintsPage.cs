/*
 * Shows a list of product complaints for a chosen date range and opens a detail page when a row is
 * tapped. The constructor builds the list, lays out the page, wires events, then fetches right
 * away if a connection exists. Otherwise it shows the no-internet notice. The Go button sends the
 * picker dates through DateChangeEvent, which checks them before calling FetchProductComplaints.
 * Progress, no-data and no-internet views are inserted into and removed from MainStack by
 * position, and the presence of the progress bar there serves as the busy flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity;

using Xamarin.Forms;
using Newtonsoft.Json;

namespace FenviLix
{
    /// <summary>
    /// List row that binds ComplaintNo, ComplaintDate and Status of each item into a grid of two
    /// fixed-width columns.
    /// </summary>
    public class ProductComplaint_Item : ViewCell
    {
        static double horizontal_center_point;
        static double margin = 2, padding = 5;

        public ProductComplaint_Item()
        {
            // Reassigned on every row construction because the field is static and shared by all
            // rows.
            horizontal_center_point = Values.screen_width / 2;

            Label lblComplaintNo = new Label
            {
                Style = Styles.orangeText
            };
            lblComplaintNo.SetBinding(Label.TextProperty, new Binding("ComplaintNo", stringFormat: "Complaint No. : {0}"));

            Label lblDate = new Label
            {
                Style = Styles.dataText,
                WidthRequest = Values.screen_width / 2,
            };
            lblDate.SetBinding(Label.TextProperty, new Binding("ComplaintDate", stringFormat: "Date : {0:dd/MM/yyyy}"));

            Label lblStatus = new Label
            {
                Style = Styles.dataText,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            lblStatus.SetBinding(Label.TextProperty, new Binding("Status", stringFormat: "Status : {0}"));

            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start
            };

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Each column gets half the screen width less 5, so the two columns together stay 10
            // units narrower than the screen.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Values.screen_width / 2 - 5, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Values.screen_width / 2 - 5, GridUnitType.Absolute) });

            grid.Children.Add(lblComplaintNo, 0, 0);
            grid.Children.Add(lblDate, 1, 0);
            // Status takes the left cell of the second row, and the right cell of that row stays
            // empty.
            grid.Children.Add(lblStatus, 0, 1);

            FooterStack quoteSummaryStack = new FooterStack { Orientation = StackOrientation.Vertical, Padding = new Thickness(15, 10) };
            quoteSummaryStack.Children.Add(grid);


            View = quoteSummaryStack;

        }
    }


    public class ProductComplaintsPage : BaseComplaintPage
    {
        ListView lstProductComplaints;

        StackLayout MainStack;
        int LAST_POSITION = 3;

        public ProductComplaintsPage()
        {
            // InitializeComponents must run first so that lstProductComplaints exists before the
            // layout adds it and the ItemTapped handler is attached to it.
            InitializeComponents();
            SetupUserInterface();
            SetupEventHandlers();

            if (ConnectivityService.IsConnected)
            {
                FetchProductComplaints(pkrDateFrom.Date, pkrDateTo.Date);
            }
            else
            {
                // Index 3 puts the notice after the list and before the bottom spacer, given the
                // order built in SetupUserInterface.
                MainStack.Children.Insert(LAST_POSITION, noInternet);
            }

        }

        async void FetchProductComplaints(DateTime dtFrom, DateTime dtTo)
        {
            // A second request is refused while the progress bar is still shown, so only one fetch
            // runs at a time.
            if (MainStack.Children.Contains(pb))
            {
                DialogService.Toast("Please wait, another task in progress...");
                return;
            }
            MainStack.Children.Insert(LAST_POSITION, pb);

            if (MainStack.Children.Contains(lblNoData))
            {
                MainStack.Children.Remove(lblNoData);
            }
            // The progress bar stays visible until this await returns, and then either branch
            // removes it.
            var resData = await Complaints_Services.getProductComplaints(dtFrom, dtTo);

            if (resData == null)
            {
                MainStack.Children.Remove(pb);
                // Index 2 places the no-data label above the list, and clearing ItemsSource keeps
                // rows from an earlier range from showing.
                MainStack.Children.Insert(2, lblNoData);
                lstProductComplaints.ItemsSource = null;

                return;
            }

            // A non-null result with no items shows an empty list without the no-data label.
            lstProductComplaints.ItemsSource = resData;
            MainStack.Children.Remove(pb);

        }

        /// <summary>
        /// Removes each transient message view that is present, so none of them is left on the
        /// page.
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
        void SetupUserInterface()
        {
            MainStack = new StackLayout
            {
                Children = {
                    toolbar,
                    lytDate,
                    lstProductComplaints,
                    new BoxView { HeightRequest = Values.BottomMargin, BackgroundColor = Color.Transparent },
                }
            };

            Content = MainStack;
            this.BackgroundImage = "dashboard_bg.png";

            // Records a page view under the name "Product Complaints".
            FenviLix.Services.GASCall.Track_App_Page("Product Complaints");
        }

        void DateChangeEvent(DateTime frmDate, DateTime toDate)
        {
            // The checks run in order: future dates, then a reversed range, then a span longer
            // than 31 days, and each failure shows a warning and stops.
            if (toDate > DateTime.Now.Date || frmDate > DateTime.Now.Date)
            {
                DialogService.WarnToast("Warning", "Date cannot be greater than today!");
                return;
            }
            if (toDate < frmDate)
            {
                DialogService.WarnToast("Warning", Strings.FRM_TO_DATE_ERROR);
                return;
            }

            // For example, 1 Jan to 1 Feb is 31 days and is accepted, while 1 Jan to 2 Feb is 32
            // days and is rejected.
            if ((toDate - frmDate).TotalDays <= 31)
            {
                if (ConnectivityService.IsConnected)
                {
                    // The range is saved to Preferences only once it is valid and a connection
                    // exists.
                    Preferences._accountDateFrom = frmDate;
                    Preferences._accountDateTo = toDate;
                    MainStack.Children.Remove(noInternet);

                    // This reads the pickers rather than the parameters, and when the call comes
                    // from FilterResult both hold the same dates.
                    FetchProductComplaints(pkrDateFrom.Date, pkrDateTo.Date);
                }
                else
                {
                    // Inserted only when the notice is not already present.
                    if (!MainStack.Children.Contains(noInternet))
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                }
            }
            else
            {
                DialogService.WarnToast("Warning", Strings.DAYS_DIFF_ERROR1);
                return;
            }
        }

        void FilterResult(object sender, EventArgs e)
        {
            DateChangeEvent(pkrDateFrom.Date, pkrDateTo.Date);
        }
        void SetupEventHandlers()
        {

            btnGo.Clicked += FilterResult;
            lstProductComplaints.ItemTapped += (sender, e) =>
            {
                // Tapped items that are not ProductComplaints are ignored.
                var data = e.Item as ProductComplaints;
                if (data == null)
                    return;
                Navigation.PushModalAsync(new ProductDetailPage(data));
            };
        }

        void InitializeComponents()
        {
            toolbar.lblTitle.Text = "Product Complaints";

            // Each row uses ProductComplaint_Item, and HasUnevenRows lets rows take the height of
            // their content.
            lstProductComplaints = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                ItemsSource = null,
                ItemTemplate = new DataTemplate(typeof(ProductComplaint_Item)),
                HasUnevenRows = true
            };
        }
    }
}
