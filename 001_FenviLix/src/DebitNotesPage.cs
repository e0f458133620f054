/*
 * Report page of debit notes grouped by reason code, for a date range the user picks. The
 * constructor builds the UI, wires the handlers, and then loads the default range right away if
 * online, or else shows the no-internet view. FetchReport asks DebitNoteViewModel to load the
 * range. The ListView is bound to the view model's DebitNotes, so rows change through binding,
 * while this page only adds and removes the progress bar and message views in MainStack. GO and
 * the toolbar refresh icon both end in FetchReport. Tapping a group opens DebitNoteItemsPage for
 * that group.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using FenviLix.Services;

namespace FenviLix
{
	public class DebitNotesPage:BaseReportPage
	{
		ListView lstDebitNotes;
		MyDatePicker pkrFrom, pkrTo;
		StackLayout MainStack;
		Label lblLastUpdated;
		Button btnGo;
		DebitNoteViewModel _viewModel;
		/// <summary>
		/// Insert index for the progress bar and no-internet view. MainStack starts as toolbar,
		/// dateStack, header, list, lblLastUpdated and BoxView (0–5), so index 4 places them below
		/// the list and above lblLastUpdated.
		/// </summary>
		int LAST_POSITION =4;

		string LAST_UPDATED_MSG = "Last Updated On : ";

		public DebitNotesPage()
		{
			toolbar = new ReportToolBar ("Debit Notes");
			_viewModel = new DebitNoteViewModel ();
			BindingContext= _viewModel;
			SetupUserInterface ();
			SetupEventHandlers ();

			// Must run after SetupUserInterface, which creates pkrFrom, pkrTo and MainStack.
			if (ConnectivityService.IsConnected) 
			{
				FetchReport (pkrFrom.Date, pkrTo.Date);
			} else {
				MainStack.Children.Insert (LAST_POSITION, noInternet);
			}
		}

		async void FetchReport (DateTime fromDate, DateTime toDate)
		{
			// A second request while one is pending only shows a toast. This keeps at most one
			// progress bar inserted at a time.
			if (this.Loading) {
				DialogService.Toast ("Please wait, Loading in progress...", 2000);
				return;
			}

			this.Loading = true;
			//Add Loading bar ------------------------
			MainStack.Children.Insert (LAST_POSITION, pb);
			//Start Server call ----------------------
			await _viewModel.getDebitNotes (fromDate,toDate);
			//Finish Server Call ---------------------
			var result = _viewModel.DebitNotes;

			// Clears the progress bar and any earlier message before the result is judged, so old
			// messages do not pile up across fetches.
			RemoveOtherMessages ();
			this.Loading = false;
			//Handle Service error--------------------
			if (result == null) {
				// A null DebitNotes is treated as a service error and reported only by a toast,
				// with no view added to the page.
				DialogService.Toast (Strings.SERVICE_ERROR_MSG, 2000);

			}
			else if (result.Count == 0) {//Handle if no data is found-----
				// After RemoveOtherMessages the stack is back to its six base children, so index 2
				// puts the no-data label between the date row and the column header.
				MainStack.Children.Insert (2,lblNoData);
					
			} 
		}

		/// <summary>
		/// Each view is removed only if it is present, so calling this when none are shown does
		/// nothing.
		/// </summary>
		void RemoveOtherMessages ()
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

		void SetupUserInterface ()
		{
			Title = "Debit Notes";
			// Both date columns get 40% of the screen width less 10, and the GO column gets 20%
			// less 10. For example, a width of 360 gives 134, 134 and 62.
			double width1 = Values.screen_width * 0.4 - 10;
			double width2 = Values.screen_width * 0.2 - 10;
			var style=new Style(typeof(Picker)){
				Setters={
					new Setter{Property=VisualElement.WidthRequestProperty,Value=width1},
					new Setter{Property=VisualElement.HeightRequestProperty,Value=30},
					new Setter{Property=View.VerticalOptionsProperty,Value=LayoutOptions.Center}
				}
			};
			var lblFrom=new Label{Text="From Date :",FontSize=Values.SmallFont,VerticalOptions=LayoutOptions.Center};
			// By default the range runs from one month ago to now. MaximumDate stops either picker
			// from choosing a later day.
			pkrFrom=new MyDatePicker{Style=style,MaximumDate=DateTime.Now,Format=Values.DateFormat,Date=DateTime.Now.AddMonths(-1)};

			var lblTo=new Label{Text="To Date :",FontSize=Values.SmallFont,VerticalOptions=LayoutOptions.Center};
			pkrTo=new MyDatePicker{Style=style,MaximumDate=DateTime.Now,Format=Values.DateFormat,Date=DateTime.Now};

			btnGo=new Button{Text="GO",FontSize=Values.SmallFont,TextColor=Color.White,BackgroundColor=Colors.goColor};
			var dateStack=new Grid{VerticalOptions=LayoutOptions.FillAndExpand,HorizontalOptions=LayoutOptions.Center,
				RowDefinitions={
					new RowDefinition{Height=GridLength.Auto},
					new RowDefinition{Height=GridLength.Auto},
				},
				ColumnDefinitions={
					new ColumnDefinition{Width=new GridLength(width1)},
					new ColumnDefinition{Width=new GridLength(width1)},
					new ColumnDefinition{Width=new GridLength(width2)},

				},
				RowSpacing=0

			};
			dateStack.Children.Add (lblFrom, 0, 0);
			dateStack.Children.Add (lblTo, 1, 0);
			dateStack.Children.Add (pkrFrom, 0, 1);
			dateStack.Children.Add (pkrTo, 1, 1);
			dateStack.Children.Add (btnGo, 2, 1);

			var lblReason = new Label{Text="Reason Code",Style=Styles.headerText};
			var lblCount = new Label{Text="Count",Style=Styles.headerText};
			var lblAmount = new Label{Text="Amount",Style=Styles.headerText};

			var itemTitlesStack = new Grid{
				BackgroundColor = Colors.titleBG,
				RowDefinitions={
					new RowDefinition{Height=20},
				}
			};

			itemTitlesStack.Children.Add (lblReason, 0, 0);
			itemTitlesStack.Children.Add (lblCount, 1, 0);
			itemTitlesStack.Children.Add (lblAmount, 2, 0);
			var StackItemHeader=new StackLayout{Padding=new Thickness(0,0,0,4),BackgroundColor=Color.White,Orientation=StackOrientation.Vertical,
				Children={itemTitlesStack}};


			lstDebitNotes = new ListView { SeparatorVisibility=SeparatorVisibility.None };
			// Bound by name to the view model's DebitNotes, so FetchReport never assigns the
			// list's items itself.
			lstDebitNotes.SetBinding(ListView.ItemsSourceProperty, "DebitNotes");
			lstDebitNotes.ItemTemplate = new DataTemplate (typeof(DebitNoteMaster_Item));
			lstDebitNotes.HasUnevenRows = true;

			lblLastUpdated=new Label{FontSize=Values.SmallFont,TextColor=Color.Black};
			MainStack=new StackLayout{
	            VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {toolbar,dateStack,StackItemHeader,lstDebitNotes,lblLastUpdated,
					new BoxView {
						Color = Color.Transparent,
						HeightRequest = Values.BottomMargin
					}
				}
			};
			Content = MainStack;
			this.BackgroundImage = "dashboard_bg.png";

			// Records a page view under the page title each time the UI is built.
			Services.GASCall.Track_App_Page (Title);
		}

		void SetupEventHandlers()
		{
			btnGo.Clicked += FilterResult;

			lstDebitNotes.ItemTapped += (sender, e) => 
			{
				var item = e.Item as DebitNoteMaster;
				if (item == null)
					return;

				// The group's own DebitNotes list is passed on, with its ReasonCode as the new
				// page's title.
				var body=new DebitNoteItemsPage(item.DebitNotes,item.ReasonCode);
				Navigation.PushModalAsync(body);
			};

			//Refresh----------------------------------
			TapGestureRecognizer tapRefreshClick = new TapGestureRecognizer ();
			tapRefreshClick.Tapped += (sender, e) => 
			{
				// Refresh reloads the current picker dates without the checks FilterResult
				// applies. When offline, the no-internet view is inserted only if it is not
				// already shown.
				if (ConnectivityService.IsConnected) {

					DialogService.Toast ("Refreshing Debit Notes", 2000);
					FetchReport (pkrFrom.Date, pkrTo.Date);
				} else {
					if (!MainStack.Children.Contains (noInternet))
						MainStack.Children.Insert (LAST_POSITION, noInternet);
				}
			};
			toolbar.imgRefresh.GestureRecognizers.Add (tapRefreshClick);
		}

		void FilterResult (object sender, EventArgs e)
		{
			DateTime fromDate = pkrFrom.Date;
			DateTime toDate = pkrTo.Date;
			// The checks run in order: no date after today, then from not after to, then a span of
			// at most 31 days. The first failure shows a warning and stops.
			if (toDate > DateTime.Now.Date || fromDate > DateTime.Now.Date) {
				DialogService.WarnToast ("Warning", "Date cannot be greater than today!", 3000);
				return;
			}

			if (toDate < fromDate) {
				DialogService.WarnToast ("Warning", Strings.FRM_TO_DATE_ERROR, 3000);
				return;
			}

			//validation of 31 days---------
			if ((toDate - fromDate).TotalDays <= 31) {
				if (ConnectivityService.IsConnected) 
				{
					FetchReport (pkrFrom.Date, pkrTo.Date);
				} else {
					if (!MainStack.Children.Contains (noInternet))
						MainStack.Children.Insert (LAST_POSITION, noInternet);
				}

			} else {
				DialogService.WarnToast ("Warning", Strings.DAYS_DIFF_ERROR1, 3000);
				return;
			}
		}
	}
}
