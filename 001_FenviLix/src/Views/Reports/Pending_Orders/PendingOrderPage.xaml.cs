/*
 * Shows pending orders for a date range in a list below a toolbar, a date bar and a column header.
 * The range starts from the one saved in Preferences, and orders load as soon as the page is
 * built. Pressing GO runs the picked dates through DateChangeEvent. That method rejects future
 * dates, reversed ranges, spans over seven days and a missing connection before saving the range
 * and reloading through GetPendingOrders.
 */
using FenviLix.Models;
using FenviLix.Services;
using System;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace FenviLix.Views.Reports.Pending_Orders
{
    public class PendingOrderPage : BasePage
    {
        ListView lstOrderDetail;
        static double margin = 2;
        static double padding = 10;
        ReportToolBar toolbar;
        MyDatePicker pkrDateFrom;
        MyDatePicker pkrDateTo;

        Image noInternet = new Image { Source = ImageSource.FromFile("no_network.png"), HorizontalOptions = LayoutOptions.Center };

        /// <summary>
        /// SetupUserInterface must run before GetPendingOrders, which reads the pickers and writes
        /// to the list that SetupUserInterface creates.
        /// </summary>
        public PendingOrderPage()
        {
            Title = "Pending Orders";
            toolbar = new ReportToolBar(Title);
            BackgroundImage = "dashboard_bg";
            SetupUserInterface();
            GetPendingOrders();

            GASCall.Track_App_Page("Pending Orders");
        }

        void SetupUserInterface()
        {
            // The two picker columns each get 40% of the screen width and the button column gets
            // 20%, each less 10. For example, a width of 400 gives 150, 150 and 70.
            double w1 = (Values.screen_width) * 0.4 - 10;
            double w2 = (Values.screen_width) * 0.2 - 10;
            double fnt_size = 10;
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    fnt_size = 10;
                    break;
                case TargetIdiom.Tablet:
                    fnt_size = 12;
                    break;
                default:
                    break;
            }
            var dateStyle = new Style(typeof(DatePicker))
            {
                Setters =
                        {
                            new Setter {
                                Property = DatePicker.WidthRequestProperty, Value = w1
                            },
                            new Setter {
                                Property = DatePicker.HeightRequestProperty, Value = 30
                            },
                             new Setter {
                                Property = DatePicker.VerticalOptionsProperty, Value = LayoutOptions.Center
                            },
                        }
            };
            var lblFrom = new Label { Text = "Date From :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
            // The pickers start from the saved order range and cannot be set past the current
            // moment.
            pkrDateFrom = new MyDatePicker { Format = Values.DateFormat, MaximumDate = DateTime.Now, Style = dateStyle, Date = Preferences._orderDateFrom };
            var lblTo = new Label { Text = "Date To :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
            pkrDateTo = new MyDatePicker { Format = Values.DateFormat, MaximumDate = DateTime.Now, Style = dateStyle, Date = Preferences._orderDateTo };
            var goBtn = new Button { Text = "GO", FontSize = Values.SmallFont, TextColor = Color.White, BackgroundColor = Colors.goColor };
            goBtn.Clicked += GetOrders;
            // The first row is fixed at zero height, so the From and To labels placed in it get no
            // height. The pickers and the GO button sit in the auto-sized second row.
            var datelayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = {
                        new RowDefinition { Height = new GridLength(0) },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(w1, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(w1, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(w2, GridUnitType.Absolute) },
                    },
                RowSpacing = 0
            };
            datelayout.Children.Add(lblFrom, 0, 0);
            datelayout.Children.Add(lblTo, 1, 0);
            datelayout.Children.Add(pkrDateFrom, 0, 1);
            datelayout.Children.Add(pkrDateTo, 1, 1);
            datelayout.Children.Add(goBtn, 2, 1);

            var headerStyle = new Style(typeof(Label))
            {
                Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = Color.White },
                            new Setter { Property = Label.FontSizeProperty, Value = fnt_size},
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
            };

            var subHeaderStyle = new Style(typeof(Label))
            {
                Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont},
                            new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End },
                            new Setter { Property = Label.TextColorProperty, Value = Color.White },
                        }
            };

            // The description column is half the screen wide and the other three are an eighth
            // each. Only the description is left-aligned; the rest keep the style's end alignment.
            var matDesc = new Label { Text = "Material Description", WidthRequest = Values.screen_width / 2, Style = subHeaderStyle, XAlign = TextAlignment.Start };
            var mmDate = new Label { Text = "Date       ", WidthRequest = Values.screen_width / 8, Style = subHeaderStyle };
            var orderNo = new Label { Text = "Order Number", WidthRequest = Values.screen_width / 8, Style = subHeaderStyle };
            var qty = new Label { Text = "Qty", WidthRequest = Values.screen_width / 8, Style = subHeaderStyle };
            var header = new StackLayout { BackgroundColor = Colors.subtitleBG, Padding = new Thickness(15, 0, 15, 2), Orientation = StackOrientation.Horizontal, Children = { matDesc, mmDate, orderNo, qty } };

            // Rows are PendingOrder_Item views. The list stays empty until GetPendingOrders
            // assigns the fetched result.
            lstOrderDetail = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(PendingOrder_Item)),
                ItemsSource = null,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var layout = new StackLayout
            {
                Children =
                        {
                            toolbar,
                            datelayout,
                            header,
                            lstOrderDetail,
                            new BoxView { Color = Color.Transparent, HeightRequest = Values.BottomMargin }
                        }
            };
            Content = layout;
            BackgroundImage = "dashboard_bg.png";
        }

        /// <summary>
        /// Both dates come straight from the pickers, and DateChangeEvent decides whether anything
        /// is loaded.
        /// </summary>
        async void GetOrders(object sender, EventArgs e)
        {
            DateChangeEvent(pkrDateFrom.Date, pkrDateTo.Date);
        }

        void DateChangeEvent(DateTime frmDate, DateTime toDate)
        {
            // Checks run in order and stop at the first failure: future dates, then From after To,
            // then the span, then connectivity.
            if(toDate> DateTime.Now.Date || frmDate > DateTime.Now.Date)
            {
                DialogService.WarnToast("Warning", "Date cannot be greater than today!", 3000);
                return;
            }
            if (toDate < frmDate)
            {
                DialogService.WarnToast("Warning", Strings.FRM_TO_DATE_ERROR, 3000);
                return;
            }
            // A difference of up to seven days passes. From the 1st to the 8th differs by 7 days
            // and is accepted; From the 1st to the 9th gives 8 and is rejected.
            if ((toDate - frmDate).TotalDays <= 7)
            {
                if (ConnectivityService.IsConnected)
                {
                    // The range is saved only after every check passes, so the page next opens
                    // with the last accepted range.
                    Preferences._orderDateFrom = frmDate;
                    Preferences._orderDateTo = toDate;
                    GetPendingOrders();
                }
                else
                {
                    DialogService.Toast("Please Check Internet Connection", 2000);
                }
            }
            else
            {
                DialogService.WarnToast("Warning", Strings.DAYS_DIFF_ERROR, 3000);
            }
        }

        /// <summary>
        /// Loads orders for the current picker dates and shows whatever the service returns. The
        /// constructor's call skips the date and connectivity checks that DateChangeEvent applies.
        /// </summary>
        public async void GetPendingOrders()
        {
            var result = await ReportServices.getPendingOrders(pkrDateFrom.Date, pkrDateTo.Date);
            lstOrderDetail.ItemsSource = result;

        }
    }
}
