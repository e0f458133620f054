/*
 * List cell for one DHC issue, laid out like the colour complaint cell. The top row holds the
 * issue number in orange and the raise date, with the status spanning both columns below, all
 * bound by property name. Its label styles come from the shared Styles class rather than being
 * built per cell.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class DHCIssue_Item: ViewCell
	{		
		/// <summary>
		/// Static and shared by all cells. Each constructor call overwrites it with half the screen
		/// width.
		/// </summary>
		private static double  horizontal_center_point;
		private static double margin = 2, padding = 5;

		public DHCIssue_Item()
		{
			horizontal_center_point = Values.screen_width / 2;

			var info = new Label {
				Style = Styles.orangeText,
				HorizontalOptions = LayoutOptions.Start
			};
			info.SetBinding (Label.TextProperty, new Binding ("ISSUE_NO", stringFormat: "Complaint No. : {0}"));

			var closure = new Label {
				Style = Styles.dataText
			};
			// RAISEDON is shown as the cell's date, in day/month/year order.
			closure.SetBinding (Label.TextProperty, new Binding ("RAISEDON", stringFormat: "Date : {0:dd/MM/yyyy}"));

			var status = new Label {
				Style = Styles.dataText,
				HorizontalOptions = LayoutOptions.Start
			};
			status.SetBinding (Label.TextProperty, new Binding ("STATUS", stringFormat: "Status : {0}"));

			var relative = new RelativeLayout ();

			relative.VerticalOptions = LayoutOptions.CenterAndExpand;
			// Status is added with top 1 and bottom 2 across columns 0 to 2, so it sits on row 1
			// below both top-row labels.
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
