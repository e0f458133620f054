/*
 * Entry page for complaints. It shows the category menu under the toolbar and opens the matching
 * list page modally when a row is tapped. Which page opens depends only on the tapped row's Title
 * string.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class ComplaintsPage: BaseReportPage
	{
		ComplaintListView complaints;


		public ComplaintsPage ()
		{
			InitializeComponents ();
			SetupUserInterface ();
			SetupEventHandlers ();
			toolbar.lblTitle.Text = "Complaints";
		}

		void SetupUserInterface ()
		{
			var stack = new StackLayout {
				Children = {
					toolbar,
					complaints
				}
			};
			this.Content = stack;
			BackgroundImage = "dashboard_bg.png";
		}

		void SetupEventHandlers ()
		{
			complaints.ItemTapped += (sender,args) => {
				// Dispatch is by exact title text, matching the strings set up in
				// ComplaintListView. Any other title falls through to a warning toast.
				var ct = (args.Item as ComplaintTypes).Title;
				switch(ct)
				{
					case "Colour World Complaints":
						var scr = new ColorComplaintsPage();
						Navigation.PushModalAsync(scr);
						break;
					case "Product Complaints":
						var pcr = new ProductComplaintsPage();
						Navigation.PushModalAsync(pcr);
						break;
					case "DHC Issues":
						var dhc = new DHCIssuesPage();
						Navigation.PushModalAsync(dhc);
						break;
					default:
						DialogService.WarnToast("Please select valid issue cateogry", null, 2000);
						break;
				}

			};

		}

		void InitializeComponents ()
		{
			complaints = new ComplaintListView();
		}
	}
}
