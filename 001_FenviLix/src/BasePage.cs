/*
 * Base page that hides the navigation bar and creates a plain ToolBar.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class BasePage: ContentPage
	{

		public ToolBar toolbar;


		public BasePage()
		{
			NavigationPage.SetHasNavigationBar (this, false);

			toolbar = new ToolBar ();

		}
	}
}
