/*
 * Shows only the no_network.png image, centred horizontally, as the view's entire content.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class NoInternet : ContentView
	{
		public NoInternet()
		{

			var titleLayout = new StackLayout 
			{ 
				Orientation = StackOrientation.Horizontal, 
				HorizontalOptions = LayoutOptions.Center ,
				Children ={
					new Image{
						Source =  ImageSource.FromFile("no_network.png"),
						HorizontalOptions = LayoutOptions.Center
					}

					
				}
			};


			this.Content = titleLayout;
		}
	}
}
