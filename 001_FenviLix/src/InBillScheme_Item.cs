/*
 * Builds the list cell for one in-bill scheme. Five labels are bound to SCHEME_DESCRIPTION,
 * VALID_FROM, VALID_TO, SCALE_QUANTITY and AMOUNT and placed in a single-row grid. That grid sits
 * inside a horizontal FooterStack, which becomes the cell's View.
 */
using Xamarin.Forms;

namespace FenviLix {
    public class InBillScheme_Item : ViewCell {
        public InBillScheme_Item() {
            Label lblDescription = new Label();
            lblDescription.SetBinding(Label.TextProperty, new Binding("SCHEME_DESCRIPTION"));

            Label lblFromDate = new Label () {

            };
            // The format string shows the bound value as day/month/year with two-digit day and
            // month and a four-digit year, for example 05/03 followed by the year.
            lblFromDate.SetBinding (Label.TextProperty, new Binding ("VALID_FROM", stringFormat: "{0:dd/MM/yyyy}"));

            Label lblToDate = new Label () {

            };
            lblToDate.SetBinding (Label.TextProperty, new Binding ("VALID_TO", stringFormat: "{0:dd/MM/yyyy}"));

            ValueLabel lblSlab = new ValueLabel() {
                XAlign = TextAlignment.End
            };
            lblSlab.SetBinding(Label.TextProperty, new Binding("SCALE_QUANTITY"));

            ValueLabel lblDiscount = new ValueLabel() {
                XAlign = TextAlignment.End
            };
            lblDiscount.SetBinding(Label.TextProperty, new Binding("AMOUNT"));

            // Must match the header widths computed in InBillSchemePage.SetupUserInterface, or
            // values drift out from under their column titles.
            double width1 = (Values.screen_width / 4) - 5;
            double width2 = (Values.screen_width / 8) - 10;

            Grid TitleRow = new Grid () {
                RowDefinitions = {
                    new RowDefinition {
                        // This fixed height of 20, unlike the header's Auto row, does not grow for
                        // long descriptions. Every cell therefore has the same height even though
                        // the ListView allows uneven rows.
                        Height = 20
                    }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength (width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength (width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength (width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength (width2, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength (width2, GridUnitType.Absolute) }
                }
            };
            TitleRow.Children.Add (lblDescription, 0, 0);
            TitleRow.Children.Add (lblFromDate, 1, 0);
            TitleRow.Children.Add (lblToDate, 2, 0);
            TitleRow.Children.Add (lblSlab, 3, 0);
            TitleRow.Children.Add (lblDiscount, 4, 0);

            FooterStack stack = new FooterStack () {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness (5, 8),
                Children = { TitleRow }
            };

            View = stack;
        }
    }
}
