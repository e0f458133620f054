/*
 * Builds the account statement report page: a report toolbar, then the statement view, then bottom
 * spacing. Building the page also reports a page view named "Account Statement".
 */
using FenviLix.Services;
using Xamarin.Forms;

namespace FenviLix
{
  public class AccountStatementPage : BaseReportPage
  {
    public AccountStatementPage ()
    {

	// toolbar is not declared here and is assigned before it is added to the stack.
	toolbar = new ReportToolBar("Account Statement");

	StackLayout stack = new StackLayout ();
	stack.Children.Add (toolbar);
      stack.Children.Add(new viewAccountStatement ());
	stack.Children.Add (new BoxView{
		Color = Color.Transparent,
		HeightRequest = Values.BottomMargin
	});

	Content = stack;
	BackgroundImage = "dashboard_bg.png";
      GASCall.Track_App_Page("Account Statement");
    }
  }
}
