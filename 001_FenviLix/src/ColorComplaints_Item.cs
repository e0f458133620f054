/*
 * Builds the list cell for one colour complaint. The top row holds the complaint number in orange
 * and the close date; the status spans the width beneath them. Every label is bound by property
 * name to the row's data object. The two label styles are rebuilt for every cell and differ only
 * in text colour.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class ColorComplaints_Item: ViewCell
	{		
		/// <summary>
		/// Static, so every cell shares this value. Each new cell recomputes it as half the screen
		/// width.
		/// </summary>
		private static double  horizontal_center_point;
		private static double margin = 2, padding = 5;

		public ColorComplaints_Item ()
		{
			horizontal_center_point = Values.screen_width / 2;

			//styles
			Style TextStyle = new Style (typeof(Label));
			TextStyle.Setters.Add (new Setter () {
				Property = Label.FontSizeProperty,
				Value = Values.SmallFont
			});
			TextStyle.Setters.Add (new Setter () {
				Property = Label.HorizontalOptionsProperty,
				Value = LayoutOptions.Center
			});
			TextStyle.Setters.Add (new Setter () {
				Property = Label.TextColorProperty,
				Value = Color.Black
			});

			Style orangeText = new Style (typeof(Label));
			orangeText.Setters.Add (new Setter () {
				Property = Label.FontSizeProperty,
				Value = Values.SmallFont
			});
			orangeText.Setters.Add (new Setter () {
				Property = Label.HorizontalOptionsProperty,
				Value = LayoutOptions.Center
			});
			orangeText.Setters.Add (new Setter () {
				Property = Label.TextColorProperty,
				Value = Colors.orange
			});
			var info = new Label {
				Style = orangeText,
				HorizontalOptions = LayoutOptions.Start
			};
			info.SetBinding (Label.TextProperty, new Binding ("COMPLAINT_NO", stringFormat: "Complaint No. : {0}"));

			var closure = new Label {
				Style = TextStyle
			};
			// ACT_CLOSE_DATE is shown in day/month/year order, with two-digit day and month.
			closure.SetBinding (Label.TextProperty, new Binding ("ACT_CLOSE_DATE", stringFormat: "Date : {0:dd/MM/yyyy}"));

			var status = new Label {
				Style = TextStyle,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalOptions = LayoutOptions.Start
			};
			status.SetBinding (Label.TextProperty, new Binding ("STATUS", stringFormat: "Status : {0}"));


			// Grid placement: info is at column 0, row 0 and closure at column 1, row 0. Status
			// uses the left, right, top, bottom overload, covering columns 0 to 2 and rows 1 to 2,
			// so it spans both columns on the second row.
			var grid = new Grid {
				Children = {
					{ info, 0, 0 },
					{ closure, 1,0 },
					{ status,0,2,1,2}
				}
			};

			var StackLayout = new FooterStack {
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness (15, 10),
				Children = 
				{
					grid
				}
			};

			View = StackLayout;
		}



	}
}
