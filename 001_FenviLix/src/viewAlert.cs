/*
 * Shows a viewAlertList inside a vertical StackLayout that has horizontal padding from
 * Values.padding and fills the available height, built once when the view is constructed.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class viewAlert : ContentView
    {
        public viewAlert()
        {
            SetupUserInterface();
        }
        void SetupUserInterface()
        {
            StackLayout outerContainer = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = Height,
                Children = { new viewAlertList() },
                Padding = new Thickness(Values.padding, 0)
            };
            Content = outerContainer;
        }
    }
}
