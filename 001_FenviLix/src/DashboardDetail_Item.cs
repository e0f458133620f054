/*
 * A list row for one overdue record, showing its DOC_NO, DOC_DATE and OUTSTANDING_AMOUNT in three
 * columns, each a third of the screen wide. It uses the same widths as the group header cell, so
 * values sit under their headings.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class DashboardDetail_Item : ViewCell
    {
        public DashboardDetail_Item()
        {
            // All three labels share this style, which aligns text to the end of the column.
            var dataStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter{ Property = Label.FontSizeProperty, Value = Values.vSmall },
                    new Setter{ Property = Label.XAlignProperty, Value = TextAlignment.End },
                    new Setter{Property = Label.TextColorProperty, Value = Color.Black }
                }
            };

            var lblDocNo = new Label
            {
                Style = dataStyle,
                WidthRequest = Values.screen_width / 3,
                XAlign = TextAlignment.Start
            };

            lblDocNo.SetBinding(Label.TextProperty, new Binding ("DOC_NO"));

            var lblDate = new Label
            {
                Style = dataStyle,
                WidthRequest = Values.screen_width / 3,
            };

            // The date is shown as day/month/year, matching the format of the group header.
            lblDate.SetBinding(Label.TextProperty, new Binding ("DOC_DATE", stringFormat: "{0:dd/MM/yyyy}"));

            var lblAmt = new Label
            {
                Style = dataStyle,
                WidthRequest = Values.screen_width / 3,
            };

            // The amount is bound as is, with no format string.
            lblAmt.SetBinding(Label.TextProperty, new Binding ("OUTSTANDING_AMOUNT"));

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { lblDocNo, lblDate, lblAmt }
            };


            // The row is wrapped in a vertical FooterStack with padding of 15 to the sides and 10
            // above and below.
            FooterStack footerStack = new FooterStack
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(15, 10),
                Children =
                {
                    stack,
                }
            };

            View = footerStack;
        }
    }
}
