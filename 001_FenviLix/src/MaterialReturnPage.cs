/*
 * Builds a Xamarin.Forms report page that lists material returns for a chosen date range, along
 * with two ViewCell row layouts. The page constructor builds the layout, wires the events, and
 * then either fetches the report online or loads the stored one. The list binds to the view
 * model's MaterialReturns, and the column header binds to its HeaderVisibility. Status views
 * (progress bar, no-data label, no-internet notice) are inserted into MainStack's children and
 * removed from them, and a Loading flag turns away a fetch while another is still running.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix
{
	public class MaterialReturnPage : BaseReportPage
	{
		ListView lstMaterial;
		MyDatePicker pkrFrom, pkrTo;
		StackLayout MainStack;
		Label lblLastUpdated;
		Button btnGo;

		SQLite.SQLiteConnection conn;

		MaterialReturnViewModel _viewModel;

		/// <summary>
		/// Index 4 in MainStack falls just after lstMaterial (toolbar 0, headerStack 1, lblHeader
		/// 2, list 3), so the progress bar or the no-internet notice appears above lblLastUpdated.
		/// </summary>
		int LAST_POSITION = 4;
		string LAST_UPDATED_MSG = "Last Updated On : ";

		public MaterialReturnPage()
		{
			toolbar = new ReportToolBar ("Material Returns");
			_viewModel = new MaterialReturnViewModel ();
			BindingContext = _viewModel;
			// SetupUserInterface must run before SetupEventHandlers and FetchReport, because they
			// use btnGo, lstMaterial, the pickers and MainStack, which it creates.
			SetupUserInterface ();
			SetupEventHandlers ();
			if (ConnectivityService.IsConnected) {
				FetchReport (pkrFrom.Date, pkrTo.Date);
			} else {
				// ShowOfflineReport is not awaited, so noInternet is inserted before the stored
				// report has finished loading.
				ShowOfflineReport ();
				MainStack.Children.Insert (LAST_POSITION, noInternet);
			}
		}
		private async void ShowOfflineReport()
		{
			await _viewModel.GetLocalReport ();
			var report = _viewModel.MaterialReturns;

		}
		/// <summary>
		/// Shows pb while the view model loads the range, then clears every status view and reports
		/// the outcome. A null list is treated as a service error, and an empty list shows
		/// lblNoData.
		/// </summary>
		private async void FetchReport(DateTime fromDate, DateTime toDate)
		{
			if (Loading) {
				DialogService.Toast ("Please wait, Loading in progress...", 2000);
				return;
			}
			Loading = true;
			MainStack.Children.Insert (LAST_POSITION, pb);
			await _viewModel.getMaterialReturns (fromDate, toDate);
			var report = _viewModel.MaterialReturns;
			RemoveOtherMessages ();
			// Loading is cleared before the result is checked, so a toast about a failure does not
			// block the next request.
			Loading = false;
			if (report == null) {
				DialogService.Toast (Strings.SERVICE_ERROR_MSG,2000);	
			} else if (report.Count == 0) {
				// Index 2 places the no-data label directly under the date header and above the
				// column headers.
				MainStack.Children.Insert (2, lblNoData);	
			}
		}
		/// <summary>
		/// Removes each status view that is currently shown, so that later inserts at LAST_POSITION
		/// or at index 2 start again from the base layout.
		/// </summary>
		private void RemoveOtherMessages()
		{
			if (MainStack.Children.Contains(lblError)) {
				(MainStack.Children as IList<View>).Remove (lblError);
			}
			if (MainStack.Children.Contains(lblNoData)) {
				(MainStack.Children as IList<View>).Remove (lblNoData);
			}
			if (MainStack.Children.Contains(pb)) {
				(MainStack.Children as IList<View>).Remove (pb);
			}
			if (MainStack.Children.Contains(noInternet)) {
				(MainStack.Children as IList<View>).Remove (noInternet);
			}
		}
		private void SetupUserInterface()
		{
			Title = "Material Returns";

			// The two date columns get 40% and the Go column 20% of the width, each less 10. For
			// example, a width of 400 gives 150 and 70.
			double colWidth1 = Values.screen_width * 0.4 - 10;
			double colWidth2 = Values.screen_width * 0.2 - 10;

			Style pickerStyle = new Style(typeof(Picker)) {
				Setters = {
					new Setter { Property = Picker.WidthRequestProperty, Value = colWidth1 },
					new Setter {Property = Picker.HeightRequestProperty, Value = 30},
					new Setter { Property = Picker.VerticalOptionsProperty, Value = LayoutOptions.Center },
				},
			};

			Label lblFrom = new Label {
				Text = "From Date :",
				FontSize = Values.SmallFont,
				VerticalOptions = LayoutOptions.Center,
			};
			// The range defaults to one month ago through today, and MaximumDate on both pickers
			// stops future dates from being chosen.
			pkrFrom = new MyDatePicker {
				Style = pickerStyle,
				MaximumDate = DateTime.Now,
				Format = Values.DateFormat,
				Date = DateTime.Now.AddMonths(-1),
			};

			Label lblTo = new Label {
				Text = "To Date :",
				FontSize = Values.SmallFont,
				VerticalOptions = LayoutOptions.Center,
			};
			pkrTo = new MyDatePicker {
				Style = pickerStyle,
				MaximumDate = DateTime.Now,
				Format = Values.DateFormat,
				Date = DateTime.Now,
			};

			btnGo = new Button {
				Text = "GO",
				FontSize = Values.SmallFont,
				TextColor = Color.White,
				BackgroundColor = Colors.goColor,
			};

			var headerStack = new Grid {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto},
					new RowDefinition { Height = GridLength.Auto},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(colWidth1,GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(colWidth1,GridUnitType.Absolute) },
					new ColumnDefinition {Width = new GridLength(colWidth2,GridUnitType.Absolute)},
				},
				RowSpacing = 0,
			};
			headerStack.Children.Add(lblFrom, 0, 0);
			headerStack.Children.Add(lblTo,1,0);
			headerStack.Children.Add(pkrFrom, 0, 1);
			headerStack.Children.Add(pkrTo,1,1);

			headerStack.Children.Add(btnGo, 2, 1);


			// The five header widths (three quarters and two eighths) add up to the full screen
			// width.
			Label lblCnNo = new Label {
				WidthRequest = Values.screen_width / 4,
				Text = "CN No.",
				Style = Styles.headerText,
			};
			Label lblBillDate = new Label {
				WidthRequest = Values.screen_width / 4,
				Text = "CN Date.",
				Style = Styles.headerText,
			};
			Label lblBillAmt = new Label {
				WidthRequest = Values.screen_width / 4,
				Text = "GST. Inv No.",
				Style = Styles.headerText,
			};
			Label lblUnAllocated = new Label {
				WidthRequest = Values.screen_width / 8,
				Text = "Vol",
				Style = Styles.headerText,
			};
			Label lblAmount = new Label {
				WidthRequest = Values.screen_width / 8,
				Text = "Value",
				Style = Styles.headerText,
			};
			StackLayout lblHeader = new StackLayout {
				BackgroundColor = Colors.titleBG,
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					lblCnNo,
					lblBillDate,
					lblBillAmt,
					lblUnAllocated,
					lblAmount,
				},

			};
			lblHeader.SetBinding (View.IsVisibleProperty, "HeaderVisibility");

			lstMaterial = new ListView {
				ItemTemplate = new DataTemplate (typeof(MaterialReturn_Item)),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
			};
			lstMaterial.SetBinding (ListView.ItemsSourceProperty, "MaterialReturns");

			lblLastUpdated = new Label {
				FontSize = Values.SmallFont,
				TextColor = Color.Black,
			};

			// The order of these children fixes the indexes that LAST_POSITION and the index-2
			// insert depend on.
			Content = MainStack = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					toolbar,
					headerStack,
					lblHeader,
					lstMaterial,
					lblLastUpdated,
					new BoxView { Color = Color.Transparent, HeightRequest = Values.BottomMargin},
				}
			};
			BackgroundImage = "dashboard_bg.png";

			Services.GASCall.Track_App_Page ("Material Returns");
		}

		private void SetupEventHandlers()
		{
			// When offline, the Contains check keeps repeated taps from adding noInternet more
			// than once.
			btnGo.Clicked += (sender, e) => {
				if (ConnectivityService.IsConnected) {
					FetchReport(pkrFrom.Date, pkrTo.Date);
				}
				else {
					if(!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert (LAST_POSITION,noInternet);
				}
			};
			// Only items that are MaterialReturn objects open a detail page. The modal push is not
			// awaited.
			lstMaterial.ItemTapped += (sender, e) => {
				var rowItem = e.Item as MaterialReturn;
				if(rowItem == null)
					return;
				var detail = new MaterialDetailPage (rowItem);
				Navigation.PushModalAsync (detail);
			};
			// The toolbar's refresh icon does what Go does, with a toast added when the app is
			// online.
			var refreshTGR = new TapGestureRecognizer();
			refreshTGR.Tapped += (object sender, EventArgs e) => {
				if (ConnectivityService.IsConnected) {
					DialogService.Toast ("Refreshing Material Returns", 2000);
					FetchReport(pkrFrom.Date, pkrTo.Date);
				}
				else {
					if(!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			};
			toolbar.imgRefresh.GestureRecognizers.Add(refreshTGR);

		}
	}

	/// <summary>
	/// Lays out four labels vertically, bound to DOC_NO, DOC_DESC, TYPE and Amount on the row's
	/// binding context.
	/// </summary>
	public class BillDetail_Item : ViewCell
	{
		public BillDetail_Item()
		{
			var docNo = new Label ();
			docNo.SetBinding (Label.TextProperty, "DOC_NO");
			var docDesc = new Label ();
			docDesc.SetBinding (Label.TextProperty, "DOC_DESC");
			var type = new Label ();
			type.SetBinding (Label.TextProperty, "TYPE");
			var amount = new Label ();
			amount.SetBinding (Label.TextProperty, "Amount");

			var MainStack = new StackLayout {
				Children =
				{
					docNo,
					docDesc,
					type,
					amount,
				},
			};
			View = MainStack;
		}
	}

	/// <summary>
	/// Lays out one horizontal invoice line inside a FooterStack padded 15 by 10. The widths are
	/// 1/2, 1/12, 1/8, 1/8 and 1/6 of the screen, which add up to 24/24, the full width before
	/// padding.
	/// </summary>
	public class InvoiceDetail_Item : ViewCell
	{
		public InvoiceDetail_Item()
		{
			// This shared style right-aligns the numeric columns. Mat_desc sets XAlign to Start
			// explicitly, and that value takes precedence over the style's End.
			var headerLabelStyle = new Style (typeof(Label)) {
				Setters =
				{
					new Setter {Property = Label.FontSizeProperty, Value = Values.vSmall},
					new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End},
					new Setter {Property = Label.TextColorProperty, Value = Color.Black},
				},
			};
			var Mat_desc = new Label {
				Style = headerLabelStyle,
				WidthRequest = Values.screen_width / 2,
				XAlign = TextAlignment.Start
			};
			Mat_desc.SetBinding (Label.TextProperty, new Binding("shortText"));

			var qtylbl = new Label{
				Style=headerLabelStyle,
				WidthRequest=Values.screen_width/12,
			};
			qtylbl.SetBinding (Label.TextProperty, new Binding ("invQty"));

			var basicValue = new Label {
				Style = headerLabelStyle,
				WidthRequest = Values.screen_width / 8
			};
			basicValue.SetBinding (Label.TextProperty, new Binding("netValue"));

			var gstAmount = new Label {
				Style = headerLabelStyle,
				WidthRequest = Values.screen_width/8
			};
			gstAmount.SetBinding (Label.TextProperty,new Binding("taxAmount"));

			var netValue = new Label {
				Style = headerLabelStyle,
				WidthRequest = Values.screen_width/6
			};
			netValue.SetBinding (Label.TextProperty, new Binding("itemAmount"));

			var MainStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					Mat_desc,qtylbl,
					basicValue,
					gstAmount,
					netValue,
				},
			};

			var footer = new FooterStack {
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(15,10),
				Children =
				{
					MainStack,
				}
			};
			View = footer;
		}
	}
}
