/*
 * Builds the shared date-range row for complaint report pages. It holds two date pickers, preset
 * from the stored account date range and capped at the current moment, and a GO button, laid out
 * in a two-row grid with labels above the pickers. The grid and the button are public fields and
 * are neither added to page content nor given a handler here.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{

    public class BaseComplaintPage : BaseReportPage
    {
        public MyDatePicker pkrDateFrom;
        public MyDatePicker pkrDateTo;

        public Button btnGo;
        public Grid lytDate;

        public BaseComplaintPage()
        {
            // Widths scale with the screen. On a 400-unit screen each picker column is 400*0.4-10
            // = 150 and the button column is 400*0.2-10 = 70, which totals 370.
            var dp_1_wdt = Values.screen_width * 0.4 - 10;
            var btn_wdt = Values.screen_width * 0.2 - 10;
            var dpHeight = 30;


            var style = new Style(typeof(DatePicker))
            {
                Setters = {
                            new Setter { Property = WidthRequestProperty, Value = dp_1_wdt },
                            new Setter { Property = HeightRequestProperty, Value = dpHeight},
                            new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center},
                }

            };

            var lbl_date_from = new Label { Text = "Date From :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
            // A MaximumDate of DateTime.Now stops either end of the range from being set in the
            // future.
            pkrDateFrom = new MyDatePicker { Format = Values.DateFormat, MaximumDate = DateTime.Now, Style = style, Date = Preferences._accountDateFrom };


            var lbl_date_to = new Label { Text = "Date To :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
            pkrDateTo = new MyDatePicker { Format = Values.DateFormat, MaximumDate = DateTime.Now, Style = style, Date = Preferences._accountDateTo };

       
            this.btnGo = new Button { Text = "GO", FontSize = Values.SmallFont, TextColor = Color.White, BackgroundColor = Colors.goColor};



            this.lytDate = new Grid
            {

                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                    {
                        new RowDefinition {Height  = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width=new GridLength(dp_1_wdt)},
                        new ColumnDefinition {Width=new GridLength(dp_1_wdt)},
                        new ColumnDefinition {Width=new GridLength(btn_wdt)}
                    },
                RowSpacing = 0
            };



            // Grid.Children.Add takes the column and then the row. The labels sit in row 0, and
            // the pickers and GO share row 1 so the button lines up with them.
            lytDate.Children.Add(lbl_date_from, 0, 0);
            lytDate.Children.Add(lbl_date_to, 1, 0);



            lytDate.Children.Add(pkrDateFrom, 0, 1);
            lytDate.Children.Add(pkrDateTo, 1, 1);
            lytDate.Children.Add(btnGo, 2, 1);

        }



    }
}
