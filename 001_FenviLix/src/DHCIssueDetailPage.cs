/*
 * Shows one DHC issue as a column of label and value rows, under a toolbar titled with the issue
 * number. Values are read from the issue once, when the page is built, and all three dates are
 * formatted with the shared Values.DateFormat.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class DHCIssueDetailPage : ContentPage
	{
		PageToolbar toolbar;
		public DHCIssueDetailPage (DHCIssue data)
		{
			toolbar = new PageToolbar (data.ISSUE_NO);
			// The issue is also set as BindingContext, although every row below receives its text
			// directly.
			BindingContext = data;
			var info = new NameValue (Strings.COMPLAINT_NO_TITLE, data.ISSUE_NO);
			var date = new NameValue (Strings.DATE_TITLE, data.RAISEDON.ToString (Values.DateFormat));
			var category = new NameValue (Strings.CATEGORY_TITLE, data.ISSUE_CATEGORY);
			var sCategory = new NameValue (Strings.SUB_CATEGORY_TITLE, data.ISSUE_SUB_CATEGORY);
			var status = new NameValue (Strings.COMPLAINT_STATUS_TITLE, data.STATUS);
			// The benchmark and actual closure dates use the same format as the raise date, and
			// each is passed to NameValue as text.
			var benchMark = new NameValue (Strings.BM_CLOSURE_DATE_TITLE, data.BM_CLOSURE_DATE.ToString (Values.DateFormat));
			var actual = new NameValue (Strings.ACT_CLOSURE_DATE_TITLE, data.CLOSURE_DATE.ToString (Values.DateFormat));

			Content = new StackLayout {
				Children = {
					toolbar,
					new StackLayout {
						Padding = new Thickness (20),
						Orientation = StackOrientation.Vertical,
						Children = {
							info,
							date,
							category,
							sCategory,
							status,
							benchMark,
							actual
						}
					}
				}
			};
			BackgroundImage = "dashboard_bg.png";
		}
	}
}
