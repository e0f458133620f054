/*
 * List cell that binds four labels to the Maktx, ZposDate, Vbeln and Kwmeng properties of each
 * row's binding context. The labels are arranged as one horizontal row inside a padded
 * FooterStack.
 */
using Xamarin.Forms;

namespace FenviLix.Views.Reports.Pending_Orders
{
	class PendingOrder_Item : ViewCell
	{
		public PendingOrder_Item()
		{
			var style = new Style(typeof(ContentView))
			{
				Setters =
			{
				new Setter {
					Property = Xamarin.Forms.Layout.PaddingProperty,
					Value    = new Thickness(0)
				}
			}
			};


			// Shared label style: very small black text aligned to the end, which suits the
			// numeric columns.
			var transparentTable = new Style(typeof(Label))
			{
				Setters =
			{
				 	new Setter { Property = Label.FontSizeProperty, Value = Values.vSmall},
				 	new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End},
				 	new Setter { Property = Label.TextColorProperty, Value = Color.Black}
			}
			};

			var transparentTable1 = new Style(typeof(Label))
			{
				Setters =
			{
				 	new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont},
				 	new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center},
				 	new Setter { Property =Label.TextColorProperty, Value = Colors.orange},
			}
			};

			// Setting XAlign directly overrides the style's End alignment, so the material text
			// starts at the left. Its width is half the screen.
			var material = new Label { Style = transparentTable, WidthRequest = Values.screen_width / 2, XAlign = TextAlignment.Start, };
			material.SetBinding(Label.TextProperty, "Maktx");


			// The other three columns are each an eighth of the screen wide. With the material
			// column that totals 1/2 + 3/8 = 7/8 of the width, leaving room for the 15-unit side
			// padding and spacing.
			var qty = new Label { Style = transparentTable, WidthRequest = Values.screen_width / 8, };
			qty.SetBinding(Label.TextProperty, "Kwmeng");


			var date = new Label { Style = transparentTable, WidthRequest = Values.screen_width / 8, };
			date.SetBinding(Label.TextProperty, "ZposDate");

			var sono = new Label { Style = transparentTable, WidthRequest = Values.screen_width / 8, };
			sono.SetBinding(Label.TextProperty, "Vbeln");

			var itemLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { material, date,sono,qty },
			};

			var viewCellLayout = new FooterStack
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(15, 10),
				Children = { itemLayout },
			};

			// The FooterStack is the cell's whole view, so its padding surrounds every row.
			View = viewCellLayout;
		}
	}
}
