/*
 * Defines the list row for a scheme credit note: three labels side by side in a horizontal stack,
 * bound to the item's SAP_CN_NO, EXPIRY_DATE and CN_AMOUNT values, each requested at a third of
 * the screen width.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class Schemes_Item : ViewCell
    {
        public Schemes_Item()
        {
            Label CN_NO_data = new Label
            {
                Style = Styles.LightValueStyle,
                WidthRequest = Values.screen_width / 3
            }; CN_NO_data.SetBinding(Label.TextProperty, "SAP_CN_NO");
            // The last binding argument is a format string, so the date shows as a two-digit day,
            // a two-digit month and a four-digit year separated by slashes.
            Label CN_DATE_data = new Label
            {
                Style = Styles.LightValueStyle,
                XAlign = TextAlignment.Center,
                WidthRequest = Values.screen_width / 3
            }; CN_DATE_data.SetBinding(Label.TextProperty, "EXPIRY_DATE", BindingMode.Default, null, "{0:dd/MM/yyyy}");
            ValueLabel CN_AMOUNT_data = new ValueLabel
            {
                Style = Styles.LightValueStyle,
                XAlign = TextAlignment.End,
                WidthRequest = Values.screen_width / 3
            }; CN_AMOUNT_data.SetBinding(Label.TextProperty, "CN_AMOUNT");

            FooterStack ItemLayout = new FooterStack
            {
                Orientation = StackOrientation.Horizontal
            };

            ItemLayout.Padding = new Thickness(15, 8);
            ItemLayout.Children.Add(CN_NO_data);
            ItemLayout.Children.Add(CN_DATE_data);
            ItemLayout.Children.Add(CN_AMOUNT_data);
            View = ItemLayout;

        }
    }
}
