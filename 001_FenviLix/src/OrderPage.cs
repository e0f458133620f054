/*
 * Builds the order report screen by stacking a report toolbar, a viewReportOrder view and a bottom
 * spacer, then logs the page view through Services.GASCall.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class OrderPage : BaseReportPage
	{
		public OrderPage ()
		{
			toolbar = new ReportToolBar ("Order");

			//Content
			var layDwn = new StackLayout ();

			layDwn.Children.Add(toolbar);
			layDwn.Children.Add (new viewReportOrder());
			layDwn.Children.Add (new BoxView () {Color = Color.Transparent, HeightRequest = Values.BottomMargin});

			Content = layDwn;
			BackgroundImage = "dashboard_bg.png";
			Services.GASCall.Track_App_Page ("Order Report Page");
		}
	}
}
