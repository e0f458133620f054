/*
 * Lists Colour World complaints for a date range chosen in the inherited date bar, and opens a
 * detail page when a complaint is tapped. The constructor builds the list, places it in the page
 * stack and wires the Go button and tap handler. It fetches the initial range only when connected.
 * FetchColorComplaints drives the page state: the shared progress view doubles as a busy flag, and
 * the service result decides whether the list, a no-data label or an error toast is shown.
 * DateChangeEvent checks the picked range before any new fetch.
 */
using System;
using Xamarin.Forms;
using FenviLix.Models;
using FenviLix.Services;
using System.Collections.Generic;

namespace FenviLix
{
	public class ColorComplaintsPage: BaseComplaintPage
	{
		ListView lstColorComplaints;
		StackLayout MainStack;
		/// <summary>
		/// Stack index for the progress view. The toolbar, date bar, list and bottom spacer sit at
		/// 0 to 3, so inserting at 3 puts it under the list and above the spacer.
		/// </summary>
		int LAST_POSITION = 3;

		public ColorComplaintsPage ()
		{
			InitializeComponents ();
			SetupUserInterface ();
			SetupEventHandlers ();
			if (ConnectivityService.IsConnected)
				FetchColorComplaints (pkrDateFrom.Date,pkrDateTo.Date);
		}

		/// <summary>
		/// Clears the transient status views so a new state does not stack on an old one. Each
		/// removal is guarded because any of these views may be absent.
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

		private async void FetchColorComplaints (DateTime dtFrom,DateTime dtTo)
		{
			// If the progress view is present, a fetch is still running, so a second request is
			// refused rather than overlapping it.
			if (MainStack.Children.Contains (pb)) {
				DialogService.Toast ("Please wait, another task in progress...", 2000);
				return;
			}
			MainStack.Children.Insert (LAST_POSITION, pb);
			List<ColorComplaints>  records = await Complaints_Services.getColorComplaints (dtFrom,dtTo);
			// A null list means the service call failed. The list keeps whatever rows it already
			// had, and only the error is reported.
			if (records == null)
			{
				RemoveOtherMessages ();
				MainStack.Children.Remove (pb);
				DialogService.Toast (Strings.SERVICE_ERROR_MSG, 2000);
				return;
			} 

			if (records.Count == 0) {		
				RemoveOtherMessages();
				// RemoveOtherMessages has already taken the progress view out, so index 2 puts the
				// no-data label between the date bar and the list. The list is cleared so rows
				// from an earlier range do not remain.
				MainStack.Children.Insert (2, lblNoData);
				lstColorComplaints.ItemsSource = null;
			}
			else
			{
				RemoveOtherMessages ();				
				lstColorComplaints.ItemsSource = records;
				MainStack.Children.Remove (pb);
			}
		}

		void SetupUserInterface ()
		{
			var stack = new StackLayout {
				Spacing = 0,
				Children = {
					toolbar,
					lytDate,
					lstColorComplaints,
					new BoxView { 
						HeightRequest = Values.BottomMargin,
						BackgroundColor = Color.Transparent,
					},
				}
			};
			MainStack = stack;

			this.Content = MainStack;
			BackgroundImage = "dashboard_bg.png";
			GASCall.Track_App_Page ("Color World Complaints");
		}

		/// <summary>
		/// Rejects future dates, reversed ranges and spans over 31 days, in that order. For
		/// whole-day dates, day 1 to day 32 of a month gives TotalDays 31 and is fetched, while day
		/// 1 to day 33 gives 32 and is refused. When offline, the range is neither saved nor
		/// fetched, and no message is shown.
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
					// Only a range that passes every check while connected is stored in
					// Preferences.
					Preferences._accountDateFrom = frmDate;
					Preferences._accountDateTo = toDate;
					FetchColorComplaints (pkrDateFrom.Date,pkrDateTo.Date);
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
			// Taps on anything that is not a ColorComplaints item are ignored.
			lstColorComplaints.ItemTapped += (sender,e) => {
				var cc = e.Item as ColorComplaints;
				if(cc == null) return;
				var ssr = new ColorComplaintDetailPage(cc);
				Navigation.PushModalAsync(ssr);
			};

		}

		void InitializeComponents ()
		{
			toolbar.lblTitle.Text = "Colour World Complaints";
			lstColorComplaints = new ListView {
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate (typeof(ColorComplaints_Item)),
				ItemsSource = null,
				SeparatorVisibility = SeparatorVisibility.None
			};
		}
	}
}
