/*
 * Lists DHC issues for a chosen date range and opens a detail page for a tapped issue, following
 * the same flow as the colour complaints page. Construction builds the list and stack, wires the
 * Go button and taps, and loads the initial range only when online. FetchIssues treats the
 * presence of the progress view as its busy flag and ends in one of three states: an error toast
 * with the list untouched, a no-data label with the list cleared, or the rows shown.
 * DateChangeEvent's range checks gate every later fetch.
 */
using System;
using Xamarin.Forms;
using FenviLix.Models;
using FenviLix.Services;
using System.Collections.Generic;

namespace FenviLix
{
	public class DHCIssuesPage: BaseComplaintPage
	{
		ListView lstIssues;
		StackLayout MainStack;
		/// <summary>
		/// Progress view index. The toolbar, date bar, list and spacer occupy 0 to 3, so 3 places
		/// it just after the list.
		/// </summary>
		int LAST_POSITION = 3;
		public DHCIssuesPage ()
		{
			InitializeComponents ();
			SetupUserInterface ();
			SetupEventHandlers ();
			if (ConnectivityService.IsConnected)
				FetchIssues (pkrDateFrom.Date,pkrDateTo.Date);
		}

		/// <summary>
		/// Removes whichever status views are present. Each is checked first, since a given fetch
		/// outcome leaves only some of them on the stack.
		/// </summary>
		void RemoveOtherMessages()
		{
			if (MainStack.Children.Contains (lblError))
				MainStack.Children.Remove (lblError);
			if (MainStack.Children.Contains (lblNoData))
				MainStack.Children.Remove (lblNoData);
			if (MainStack.Children.Contains (pb))
				MainStack.Children.Remove (pb);
			if (MainStack.Children.Contains (noInternet))
				MainStack.Children.Remove (noInternet);
		}

		private async void FetchIssues (DateTime dtFrom,DateTime dtTo)
		{
			// A visible progress view means a fetch has not finished, so this request is dropped
			// with a toast.
			if (MainStack.Children.Contains (pb)) {
				DialogService.Toast ("Please wait, another task in progress...", 2000);
				return;
			}
			MainStack.Children.Insert (LAST_POSITION, pb);
			List<DHCIssue>  records = await Complaints_Services.getDHCIssues (dtFrom,dtTo);
			// Null means the service call failed. Existing rows stay, and only the error is
			// reported.
			if (records == null)
			{
				RemoveOtherMessages ();
				MainStack.Children.Remove (pb);
				DialogService.Toast (Strings.SERVICE_ERROR_MSG, 2000);
				return;
			} 

			if (records.Count == 0) {		
				RemoveOtherMessages();
				// The progress view is already gone here, so index 2 places the label directly
				// above the list. Clearing ItemsSource hides rows from the previous range.
				MainStack.Children.Insert (2, lblNoData);
				lstIssues.ItemsSource = null;
			}
			else
			{
				RemoveOtherMessages ();				
				lstIssues.ItemsSource = records;
				MainStack.Children.Remove (pb);
			}
		}

		void SetupUserInterface ()
		{
			var stack = new StackLayout { 
				Children = {
					toolbar,
					lytDate,
					lstIssues,
					new BoxView { 
						HeightRequest = Values.BottomMargin,
						BackgroundColor = Color.Transparent,
					},
				}
			};
			MainStack = stack;
			this.Content = MainStack;
			BackgroundImage = "dashboard_bg.png";
			GASCall.Track_App_Page ("DHC");
		}

		/// <summary>
		/// Checks run in order: no date after today, the from date not after the to date, and a
		/// span of at most 31 days. For whole-day dates, day 1 to day 32 gives TotalDays 31 and is
		/// fetched; day 1 to day 33 gives 32 and is refused. When offline, nothing is saved or
		/// fetched, and no message appears.
		/// </summary>
		private void DateChangeEvent(DateTime frmDate, DateTime toDate)
		{
			if (toDate > DateTime.Now.Date || frmDate>DateTime.Now.Date) {
				DialogService.WarnToast ("Warning", "Date cannot be greater than today!", 3000);
				return;
			}

			if (toDate < frmDate) {
				DialogService.WarnToast ("Warning", Strings.FRM_TO_DATE_ERROR, 3000);
				return;
			}

			if ((toDate - frmDate).TotalDays <=31) {
				if (ConnectivityService.IsConnected) {
					// The range is saved to Preferences only once it has passed every check and
					// the device is connected.
					Preferences._accountDateFrom = frmDate;
					Preferences._accountDateTo = toDate;
					FetchIssues (pkrDateFrom.Date,pkrDateTo.Date);
				} else {
					return;
				}
			} else {
				DialogService.WarnToast ("Warning", Strings.DAYS_DIFF_ERROR1, 3000);
				return;
			}
		}

		void FilterResult(object sender, EventArgs e)
		{
			DateChangeEvent (pkrDateFrom.Date, pkrDateTo.Date);
		}

		void SetupEventHandlers ()
		{
			btnGo.Clicked += FilterResult;
			// Items that are not a DHCIssue are ignored; otherwise the detail page is pushed
			// modally.
			lstIssues.ItemTapped += (sender,e) => {
				var issue = e.Item as DHCIssue;
				if(issue == null) return;
				var issuePage = new DHCIssueDetailPage(issue);
				Navigation.PushModalAsync(issuePage);
			};
		}

		void InitializeComponents ()
		{
			toolbar.lblTitle.Text = "DHC Issues";
			lstIssues = new ListView () {
				ItemsSource = null,
				ItemTemplate = new DataTemplate (typeof(DHCIssue_Item)),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
		}
	}
}
