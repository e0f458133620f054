/*
 * Builds the list cell for one material return record. Five labels in a horizontal FooterStack are
 * bound to BILLINGDOC, BILLDATE, GST_INV_NO, QUANTITY and NETVALUE. Column widths come from
 * WidthRequest fractions of the screen width rather than from a grid.
 */
using Xamarin.Forms;

namespace FenviLix {
    public class MaterialReturn_Item : ViewCell {
        public MaterialReturn_Item() {
            Label lblCreditNoteNo = new Label() {
                WidthRequest = (Values.screen_width / 4),
                Style = Styles.LightValueStyle
            };
            lblCreditNoteNo.SetBinding(Label.TextProperty, new Binding("BILLINGDOC"));

            Label lblCreditNoteDt = new Label() {
                WidthRequest = (Values.screen_width / 4),
                XAlign = TextAlignment.Center,
                Style = Styles.LightValueStyle
            };
            // Shows BILLDATE as day/month/year with zero-padded day and month.
            lblCreditNoteDt.SetBinding(Label.TextProperty, new Binding("BILLDATE", stringFormat: "{0:dd/MM/yyyy}"));

            ValueLabel lblInvoiceNo = new ValueLabel() {
                WidthRequest = (Values.screen_width / 4),
                XAlign = TextAlignment.End,
                Style = Styles.LightValueStyle
            };
            lblInvoiceNo.SetBinding(Label.TextProperty, new Binding("GST_INV_NO"));


            ValueLabel lblValue = new ValueLabel() {
                WidthRequest = (Values.screen_width / 8),
                XAlign = TextAlignment.End,
                Style = Styles.LightValueStyle
            };
            lblValue.SetBinding(Label.TextProperty, new Binding("QUANTITY"));

            ValueLabel lblTax = new ValueLabel() {
                WidthRequest = (Values.screen_width / 8),
                XAlign = TextAlignment.End,
                Style = Styles.LightValueStyle
            };
            lblTax.SetBinding(Label.TextProperty, new Binding("NETVALUE"));

            // The Children order sets the column order; the horizontal stack lays the labels out
            // left to right, inside 15 units of side padding.
            FooterStack stack = new FooterStack() {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 8),
                Children = {
                    lblCreditNoteNo,
                    lblCreditNoteDt,
                    lblInvoiceNo,
                    lblValue,
                    lblTax
                }
            };

            View = stack;
        }


    }
}
