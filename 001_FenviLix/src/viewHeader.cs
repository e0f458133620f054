/*
 * Builds the top header bar as a one-row grid: a menu icon, a centered vertical stack of two title
 * images, a notification icon and a profile icon, each in its own column. A tap recognizer is
 * attached to the menu icon only.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
	public class viewHeader : ContentView
	{
		public viewHeader ()
		{ 
			var iconImg = new Image { WidthRequest = 25, HeightRequest = 25, Source = ImageSource.FromFile ("menu.png") };
			var headTitleImg = new Image { HorizontalOptions = LayoutOptions.Center, HeightRequest = 10, Source = ImageSource.FromFile ("asian_paint_logo.png") };
			var subHeadTitleImg = new Image { HorizontalOptions = LayoutOptions.Center, HeightRequest = 20, Source = ImageSource.FromFile ("awazlogo.png") };
			// Spacing of 1 keeps the two title images stacked tightly, and their small height
			// requests of 10 and 20 let both fit inside the 30-unit row.
			var titleStackLayout = new StackLayout { VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Vertical, Spacing = 1,
				Children = { headTitleImg, subHeadTitleImg } };
			var notiImg = new Image { WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Source = ImageSource.FromFile ("notification.png") };
			var profileIcon = new Image{ WidthRequest = 20, HeightRequest = 20, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Source = ImageSource.FromFile ("sidemenu.png") };
			// The single absolute row fixes the bar height at 30. Only column 1 is Star, so the
			// title stack takes whatever width the three Auto icon columns leave. The zero bottom
			// padding keeps the bar flush with the content below it.
			var container = new Grid { 
				Padding = new Thickness (10, 10, 10, 0),
				RowDefinitions = {
					new RowDefinition { Height = new GridLength (30, GridUnitType.Absolute) }
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) }
				}
			};

			// The arguments are column then row, so every child sits in row 0 in its own column.
			container.Children.Add (iconImg, 0, 0);
			container.Children.Add (titleStackLayout, 1, 0);
			container.Children.Add (notiImg, 2, 0);
			container.Children.Add (profileIcon, 3, 0);

			Content = container;

			var tapOpenDrawer = new TapGestureRecognizer ();
			tapOpenDrawer.Tapped += (object sender, EventArgs e) => {
			};

			iconImg.GestureRecognizers.Add (tapOpenDrawer);
		}


	}
}
