/*
 * Builds one list row showing a material description beside its ordered and billed quantities.
 * Each label takes its text from a property of the item bound to the cell. The three labels sit
 * side by side in a horizontal row, sized as fractions of the screen width, and the row is wrapped
 * in a padded FooterStack that becomes the cell's view.
 */
using Xamarin.Forms;

namespace FenviLix
{
    /// <summary>
    /// Order Detail View cell element
    /// </summary>
    public class OrderDetail_Item: ViewCell
    {
        /// <summary>
        /// Default Constructor for Order Detail Item
        /// </summary>
        public OrderDetail_Item()
        {
            // Shared style for all three labels: small black text aligned to the end, so the two
            // quantities sit right-aligned in their narrow columns. The description label
            // overrides the alignment back to start.
            var stopwatchLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty,Value = Values.SmallFont },
                    new Setter {Property = Label.XAlignProperty,Value=TextAlignment.End},
                    new Setter {Property = Label.TextColorProperty,Value=Color.Black},
                }
            };
            // Widths are fractions of the screen so the three labels fill the row: 3/4 for the
            // description and 1/8 for each quantity. For a width of 400 that gives 300, 50 and 50.
            var labelMaterialDescription = new Label() { Style = stopwatchLabelStyle,XAlign=TextAlignment.Start, WidthRequest=Values.screen_width*3/4 };
            labelMaterialDescription.SetBinding(Label.TextProperty, "materialDescription");
            var labelOrderQuantity = new Label() { Style = stopwatchLabelStyle,WidthRequest=Values.screen_width/8 };
            labelOrderQuantity.SetBinding(Label.TextProperty, "orderQuantity");
            var labelBilledQuantity = new Label() { Style = stopwatchLabelStyle, WidthRequest = Values.screen_width / 8 };
            labelBilledQuantity.SetBinding(Label.TextProperty, "billedQuantity");
            var footerView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                                labelMaterialDescription,
                                labelOrderQuantity,
                                labelBilledQuantity
                    }
            };
            var stack = new FooterStack
            {
                Padding = new Thickness(15, 10),
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    footerView
                }
            };
            View = stack;
        }
    }
}
