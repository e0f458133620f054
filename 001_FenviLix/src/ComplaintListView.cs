/*
 * Shows a fixed menu of three complaint categories as plain text rows. Each row's label is bound
 * to the Title of a ComplaintTypes item.
 */
using Xamarin.Forms;
using System.Collections.Generic;

namespace FenviLix
{
	public class ComplaintListView: ListView
	{
		public ComplaintListView() {
			var cr = new List<ComplaintTypes> {
				new ComplaintTypes {
					// These titles are also the keys that ComplaintsPage switches on. Renaming one
					// here without changing that switch sends taps on it to the default warning.
					Title = "Colour World Complaints"
				},
				new ComplaintTypes {
					Title = "Product Complaints"
				},
				new ComplaintTypes {
					Title = "DHC Issues"
				}
			};
			ItemsSource = cr;
			ItemTemplate = new DataTemplate (typeof(ComplaintList_Item));
			HasUnevenRows = true;
			SeparatorVisibility = SeparatorVisibility.None;
			VerticalOptions = LayoutOptions.FillAndExpand;
			BackgroundColor = Color.White;

		}
	}

	/// <summary>
	/// Row cell: a single label bound to Title inside a horizontal FooterStack.
	/// </summary>
	public class ComplaintList_Item: ViewCell
	{       

		public ComplaintList_Item ()
		{
			var title = new Label { Text = "..", Style = Styles.TextStyle };
			title.SetBinding (Label.TextProperty, new Binding ("Title"));

			var sl = new FooterStack {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (5,8),
				Children = 
				{
					title
				}};
			View = sl;
		}
	}
}
