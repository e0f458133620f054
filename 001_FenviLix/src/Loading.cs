/*
 * A centered view pairing a 30×30 activity spinner with a "Signing In..." label. The spinner
 * animates from construction because IsRunning is set when it is created.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class Loading : ContentView
    {

        public Loading()
        {



            var indi = new ActivityIndicator { IsVisible = true, IsRunning = true, HeightRequest = 30, WidthRequest = 30,  };

            var lbl = new Label { Text = "Signing In...", };



            var lyt = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                Children = {indi, lbl}
            };

            Content = lyt;
        }

    }
}
