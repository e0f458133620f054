/*
 * A list row that shows one record's GST_INV_NO, BILLDATE and NETVALUE side by side in three
 * columns of equal width.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class CreditNotes_Item : ViewCell
    {
        public CreditNotes_Item()
        {
            // Each column is a third of the screen less 10, so on a 360-wide screen each is 110
            // wide.
            double width = Values.screen_width / 3 - 10;

            var lblGSTNumber = new Label()
            {
                WidthRequest = width,
                Style = Styles.orangeText,
            };

            lblGSTNumber.SetBinding(Label.TextProperty, new Binding("GST_INV_NO"));

            var lblBillDate = new Label()
            {
                WidthRequest = width,
                Style = Styles.bodyText,
                XAlign = TextAlignment.Center
            };

            // The bill date is shown as day/month/year.
            lblBillDate.SetBinding(Label.TextProperty, new Binding("BILLDATE", stringFormat: "{0:dd/MM/yyyy}"));

            // NETVALUE is bound without a format and is aligned to the end of its column.
            ValueLabel lblVal = new ValueLabel()
            {
                WidthRequest = width,
                Style = Styles.bodyText,
                XAlign = TextAlignment.End
            };
            lblVal.SetBinding(Label.TextProperty, new Binding("NETVALUE"));
            FooterStack stack = new FooterStack
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 8)
            };

            stack.Children.Add(lblGSTNumber);
            stack.Children.Add(lblBillDate);
            stack.Children.Add(lblVal);

            View = stack;
        }
    }
}
