/*
 * A content page that clears the shared STP name and code when back is pressed, then leaves back
 * handling to the base page.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FenviLix
{
    public class TrackOrder : ContentPage
	{
        protected override bool OnBackButtonPressed()
		{
            DealerInfo.stpName = string.Empty;
            DealerInfo.stpCode = string.Empty;

            return base.OnBackButtonPressed();

		}

        public TrackOrder()
        {
            
        }
    }
}
