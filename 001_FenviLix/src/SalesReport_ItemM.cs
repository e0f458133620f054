/*
 * Builds one list row of a sales report: four labels bound to the row item's Description, MtdLy,
 * MtdTy and MtdGrowth_d values, laid out in a single grid row inside a horizontal FooterStack with
 * 5 units of horizontal and 10 of vertical padding.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class SalesReport_ItemM : ViewCell
    {
        public SalesReport_ItemM()
        {
			Label placeLabel = new Label { WidthRequest = (Values.screen_width)*3 / 6, Style = Styles.bodyText };
            placeLabel.SetBinding(Label.TextProperty, new Binding() { Path = "Description" });

			Label MTDLY = new Label {  WidthRequest = (Values.screen_width)/6, Style = Styles.bodyText, XAlign = TextAlignment.End, HorizontalOptions=LayoutOptions.EndAndExpand };
            MTDLY.SetBinding(Label.TextProperty, new Binding() { Path = "MtdLy" });

			Label MTDTY = new Label {  WidthRequest = (Values.screen_width)/6, Style = Styles.bodyText, XAlign = TextAlignment.End };
            MTDTY.SetBinding(Label.TextProperty, new Binding() { Path = "MtdTy" });

			Label MTGrowth = new Label {  WidthRequest = (Values.screen_width)/6, Style = Styles.bodyText, XAlign = TextAlignment.End };
            // The growth value is formatted to two decimals, so 12.3456 shows as 12.35, while the
            // other columns show their bound text unformatted.
            MTGrowth.SetBinding(Label.TextProperty, new Binding() { Path = "MtdGrowth_d", StringFormat = "{0:0.00}" });

            // Column widths are absolute and derived from screen width: on a 360-wide screen the
            // description column gets 360/2-40 = 140 and each figure column 360/6-5 = 55, narrower
            // than the 180 and 60 the labels request, which leaves room for the padding.
            double width1 = Values.screen_width / 2 - 40;
            double width2 = Values.screen_width/ 6 - 5;
            Grid Section1 = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width2, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width2, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width2, GridUnitType.Absolute) }
                }
            };

            Section1.Children.Add(placeLabel, 0, 0);
            Section1.Children.Add(MTDLY, 1, 0);
            Section1.Children.Add(MTDTY, 2, 0);
            Section1.Children.Add(MTGrowth, 3, 0);

            var layout = new FooterStack
            {  Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10),
                Children = {
                    Section1,
                }
            };

            View = layout;
        }
    }
}
