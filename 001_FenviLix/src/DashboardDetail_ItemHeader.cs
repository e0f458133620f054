/*
 * A group header for the grouped overdue list: a title line showing the group's date, and a
 * colored row of column headings. The headings use the same third-of-screen widths as
 * DashboardDetail_Item, so each heading sits over its value.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class DashboardDetail_ItemHeader : ViewCell
    {
        public DashboardDetail_ItemHeader()
        {
            // This style is shared by all three headings; it sets font size, end alignment and
            // white text.
            var boldStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter{ Property = Label.FontSizeProperty, Value = Values.MediumFont },
                    new Setter{ Property = Label.XAlignProperty, Value = TextAlignment.End },
                    new Setter{Property = Label.TextColorProperty, Value = Color.White }
                }
            };

            var lblRouteName = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = Values.MediumFont,
                TextColor = Color.White
            };

            // Key is the group's DateTime, so the title reads " Date : " followed by that date as
            // day/month/year, including the leading space in the format.
            lblRouteName.SetBinding(Label.TextProperty, new Binding ("Key", stringFormat:" Date : {0:dd/MM/yyyy}"));

            var lblDocNo = new Label
            {
                Text = "Doc. No.",
                Style = boldStyle,
                WidthRequest = Values.screen_width / 3,
                XAlign = TextAlignment.Start
            };

            var lblDocDate = new Label
            {
                Text = "Doc. Date",
                Style = boldStyle,
                WidthRequest = Values.screen_width / 3,
            };

            var lblAmt = new Label
            {
                Text = "Amount",
                Style = boldStyle,
                WidthRequest = Values.screen_width / 3,
            };

            // Padding of 15 at the sides matches the horizontal padding of the row cells, so the
            // heading columns line up with the value columns.
            var stackData = new StackLayout
            {
                BackgroundColor = Colors.headerColor,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 5),
                
                Children = { lblDocNo, lblDocDate, lblAmt }
            };

            // A fixed height of 50 holds both the date line and the headings row in each group
            // header.
            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                BackgroundColor = Colors.titleColor,
                Orientation = StackOrientation.Vertical,  
                Children = { lblRouteName, stackData }
            };

            View = stack;
        }
    }
}
