/*
 * On the back button, resets the shared PSO cart ID, then leaves back handling to the base page.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class PSDashboardDetail : ContentPage
	{
		protected override bool OnBackButtonPressed()
		{
            Values.PSOCart_ID = string.Empty;
            return base.OnBackButtonPressed();
		}

        public PSDashboardDetail()
        {
        }
    }
}
