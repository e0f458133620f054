/*
 * Builds a dealer sales report screen. Dealer, channel and month pickers choose what
 * SalesReportViewModel fetches. Two switches bound to the view model sit above a totals grid, a
 * search bar and a list. The constructor builds the controls, then fills the pickers, then either
 * fetches (online) or loads the stored report (offline). It attaches the picker handlers last, so
 * the first SelectedIndex assignments start no fetch. Every later load goes through
 * FetchSalesReport, which uses the shared Loading flag to turn away overlapping requests and
 * places progress, no-data and offline views into MainStack at fixed indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using SQLite;
using Newtonsoft.Json.Linq;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin;

namespace FenviLix
{
	public class SalesReportPage : BaseReportPage
	{
		MyCustomPicker pkrChannel;
		MyCustomPicker pkrMonth;
		SalesReportListView lstSalesReport;
		SearchBar searchbar;
		SalesReportViewModel _viewModel;
		Xamarin.Forms.Switch mtd_ytd_Switch;
		Xamarin.Forms.Switch vol_val_Switch;
		StackLayout MainStack;
		Xamarin.Forms.Grid lytSales;

		MyPicker pkrDealer;

		Label lblMTDLY_val;
		Label lblMTDTY_val;
		Label lblMTDGROWTH_val;
		Label lblYTDLY_val;
		Label lblYTDTY_val;
		Label lblYTDGROWTH_val;

		Label lblLastUpdated;

		/// <summary>
		/// Holds the channel picker text exactly as shown ("10", "20" or "All") and is passed
		/// unchanged to the view model.
		/// </summary>
		string ChannelFilter { get; set; }
		int MonthFilter { get; set; }

		List<SalesReport> salesReportData = new List<SalesReport>();

		/// <summary>
		/// MainStack is built with five children: toolbar (0), filter stack (1), lytSales (2), list
		/// stack (3) and bottom spacer (4). Inserting at 4 puts the progress or offline view just
		/// above the spacer. Inserting at 3 (LAST_POSITION - 1) puts the no-data label between the
		/// totals grid and the list. Reordering MainStack's children shifts both positions.
		/// </summary>
		int LAST_POSITION = 4;

		string LAST_UPDATED_MSG = "Last Updated On : ";

		public SalesReportPage()
		{
			toolbar = new ReportToolBar ("Sales Report");

			_viewModel = new SalesReportViewModel();
			BindingContext = _viewModel;

			// Must run before InitializeComponents, which fills the pickers this method creates.
			SetupUserInterface();
			InitializeComponents();
			
			if(ConnectivityService.IsConnected)
			{
				FetchSalesReport(ChannelFilter, MonthFilter);
			}
			else
			{
				if (!MainStack.Children.Contains(noInternet))
				{
					// Not awaited, so the offline view below is inserted as soon as the local load
					// first yields.
					ShowOfflineReport();
					MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			}


			// Attached after the pickers get their initial SelectedIndex, so those assignments
			// fire no handler and start no duplicate fetch.
			SetupEventHandlers();

			FenviLix.Services.GASCall.Track_App_Page("Sales Report");
		}

		private void InitializeComponents()
		{
			// Only dealer codes stored for the logged-in username in the local "dealerapp"
			// database fill the dealer picker.
			var parentSisters = DependencyService.Get<ISQLite>().GetConnection("dealerapp").Table<ParentSister>().Where(parentSister => parentSister.Username.Equals(Preferences.username));

			foreach (ParentSister item in parentSisters)
			{
				pkrDealer.Items.Add(item.DEALER_CODE);
			}

			pkrDealer.SelectedIndex = 0;
			// FetchSalesReport sends the picker's Title, not its selected item, as the dealer
			// code. Title therefore starts as the current DealerInfo code even though index 0 is
			// selected.
			pkrDealer.Title = DealerInfo.dealerCode;

			List<String> channel_list = new List<String>();
			channel_list.Add("10");
			channel_list.Add("20");
			channel_list.Add("All");

			// Names use the current culture's "MMMM" format, with this month first and last month
			// second; in March the list is "March", "February".
			List<String> months_list = new List<String>
			{
				DateTime.Now.Date.ToString("MMMM"),
				DateTime.Now.AddMonths(-1).ToString("MMMM")
			};

			foreach (string item in channel_list)
				pkrChannel.Items.Add(item);

			foreach (string item in months_list)
				pkrMonth.Items.Add(item);

			pkrChannel.SelectedIndex = 0;
			pkrMonth.SelectedIndex = 0;

			ChannelFilter = pkrChannel.Items[pkrChannel.SelectedIndex];

			// Converter.MonthToInt turns the picked month name into the number passed to the view
			// model.
			MonthFilter = Converter.MonthToInt(pkrMonth.Items[pkrMonth.SelectedIndex]);
		}

		async void ShowOfflineReport()
		{
			await _viewModel.GetLocalReport();

			var offlineReport = _viewModel.SalesReport;

			// With no stored rows the last-updated label keeps its previous text.
			if (offlineReport != null && offlineReport.Count > 0)
			{
				SalesReport updatedData = null;
				// The loop leaves updatedData on the final element, so with three rows the third
				// row's LastUpdated is shown.
				foreach (var item in offlineReport)
				{
					updatedData = item;
				}

				lblLastUpdated.Text = LAST_UPDATED_MSG + updatedData.LastUpdated.ToString();
			}
		}

		async void FetchSalesReport(string channel, int month)
		{
			// Any picker change or refresh during a running fetch is turned away here. The
			// picker's filter value has already changed, so a later refresh uses it.
			if(Loading){
				DialogService.Toast("Please wait...", 2000);
				return;
			}

			Loading = true; 

			// The progress view goes just above the bottom spacer while the view model loads.
			MainStack.Children.Insert(LAST_POSITION, pb);
			await _viewModel.getSalesReport(channel, month, pkrDealer.Title);

			var report = _viewModel.SalesReport;

			// Clears the error, no-data, progress and offline views before showing the new
			// outcome, so repeated fetches never stack duplicates.
			RemoveOtherMessages();

			// A null report is treated as a service failure: only a toast appears, and the header
			// labels and last-updated text keep their old values.
			if (report == null)
			{
				DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
			}
			else
			{
				if (report.Count == 0)
				{
					// An empty report blanks the six totals and shows the no-data label under the
					// totals grid.
					ClearHeader();
					MainStack.Children.Insert(LAST_POSITION - 1, lblNoData);
				}	
				else
				{
					SalesReport updatedData = null;
					foreach (var item in report)
					{
						updatedData = item;
					}

					lblLastUpdated.Text = LAST_UPDATED_MSG + updatedData.LastUpdated.ToString();
				}
			}

			MainStack.Children.Remove(pb);
			// Reset only once the awaited load has returned, which is what lets the guard above
			// block overlapping calls.
			Loading = false;
		}

		void RemoveOtherMessages()
		{
			if (MainStack.Children.Contains(lblError))
				MainStack.Children.Remove(lblError);
			if (MainStack.Children.Contains(lblNoData))
				MainStack.Children.Remove(lblNoData);
			if (MainStack.Children.Contains(pb))
				MainStack.Children.Remove(pb);
			if (MainStack.Children.Contains(noInternet))
				MainStack.Children.Remove(noInternet);
		}

		private void ClearHeader()
		{
			lblMTDLY_val.ClearValue(Label.TextProperty);
			lblMTDTY_val.ClearValue(Label.TextProperty);
			lblMTDGROWTH_val.ClearValue(Label.TextProperty);

			lblYTDLY_val.ClearValue(Label.TextProperty);
			lblYTDTY_val.ClearValue(Label.TextProperty);
			lblYTDGROWTH_val.ClearValue(Label.TextProperty);
		}

		/// <summary>
		/// Sums the four string columns over all rows and writes rounded totals plus growth
		/// percentages into the header grid. double.Parse throws on any non-numeric value.
		/// </summary>
		async void PopulateHeader(List<SalesReport> data)
		{
			var totalMTDLY = 0.00;
			var totalMTDTY = 0.00;
			var totalYTDLY = 0.00;
			var totalYTDTY = 0.00;

			foreach (var item in data)
			{
				totalMTDLY += double.Parse(item.MtdLy);
				totalMTDTY += double.Parse(item.MtdTy);
				totalYTDLY += double.Parse(item.YtdLy);
				totalYTDTY += double.Parse(item.YtdTy);
			}

			// Growth is TY as a percentage of LY, minus 100. For LY 200 and TY 250: 250/200*100 =
			// 125, and 125 - 100 = 25. A zero LY total yields Infinity, or NaN when TY is also
			// zero.
			var avgMTDGrowth = ((totalMTDTY / totalMTDLY) * 100) - 100;
			var avgYTDGrowth = ((totalYTDTY / totalYTDLY) * 100) - 100;

			// A brief pulse of the totals grid; any animation exception is swallowed so the labels
			// below are still filled.
			try
			{
				await lytSales.ScaleTo(1.2, 100, Easing.BounceIn);
				await lytSales.ScaleTo(1, 100, Easing.Linear);
			}
			catch (Exception)
			{
			}

			// Math.Round defaults to rounding halves to even, so 2.5 shows as 2 and 3.5 as 4.
			lblMTDLY_val.Text = Math.Round(totalMTDLY).ToString();
			lblMTDTY_val.Text = Math.Round(totalMTDTY).ToString();
			// "##.00" always prints two decimals but may drop the integer digit: 25 gives "25.00"
			// and 0.5 gives ".50".
			lblMTDGROWTH_val.Text = avgMTDGrowth.ToString("##.00");

			lblYTDLY_val.Text = Math.Round(totalYTDLY).ToString();
			lblYTDTY_val.Text = Math.Round(totalYTDTY).ToString();
			lblYTDGROWTH_val.Text = avgYTDGrowth.ToString("##.00");

		}

		static double margin = 2;
		static double padding = 5;

		void SetupUserInterface()
		{
			Style lblStyle = new Style(typeof(Label))
			{
				Setters = {
					 new Setter { Property = Label.FontSizeProperty, Value = Values.vSmall},
					 new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
					 new Setter { Property = Label.TextColorProperty, Value = Color.White}
				}
			};

			var lblMTDLY = new Label { Style = lblStyle, Text = "MTD LY :" };
			lblMTDLY_val = new Label { Style = lblStyle, XAlign = TextAlignment.End};
			// Each value label is bound to a view model total, so these texts can come either from
			// the binding or from PopulateHeader and ClearHeader.
			lblMTDLY_val.SetBinding(Label.TextProperty, "Total_MTD_LY");

			var lblMTDTY = new Label { Style = lblStyle, Text = "MTD TY :" };
			lblMTDTY_val = new Label { Style = lblStyle, XAlign = TextAlignment.End };
			lblMTDTY_val.SetBinding(Label.TextProperty, "Total_MTD_TY");

			var lblMTDGROWTH = new Label { Style = lblStyle, Text = "MTD Growth (%) :" };
			lblMTDGROWTH_val = new Label { Style = lblStyle, XAlign = TextAlignment.End };
			lblMTDGROWTH_val.SetBinding(Label.TextProperty, "MTD_GROWTH");

			var lblYTDLY = new Label { Style = lblStyle, Text = "YTD LY :" };
			lblYTDLY_val = new Label { Style = lblStyle, XAlign = TextAlignment.End };
			lblYTDLY_val.SetBinding(Label.TextProperty, "Total_YTD_LY");

			var lblYTDTY = new Label { Style = lblStyle, Text = "YTD TY :" };
			lblYTDTY_val = new Label { Style = lblStyle, XAlign = TextAlignment.End };
			lblYTDTY_val.SetBinding(Label.TextProperty, "Total_YTD_TY");

			var lblYTDGROWTH = new Label { Style = lblStyle, Text = "YTD Growth (%) :" };
			lblYTDGROWTH_val = new Label { Style = lblStyle, XAlign = TextAlignment.End };
			lblYTDGROWTH_val.SetBinding(Label.TextProperty, "YTD_GROWTH");

			// The grid's four columns come from the column indexes used below: MTD caption and
			// value in columns 0–1, YTD in 2–3. The rows are LY, TY and growth.
			lytSales = new Xamarin.Forms.Grid { VerticalOptions = LayoutOptions.Center, Padding = new Thickness(padding,padding,padding, 0), BackgroundColor = Colors.titleBG, RowDefinitions = { 
					new RowDefinition {Height = GridLength.Auto},
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				}
			};
			lytSales.Children.Add(lblMTDLY, 0, 0);
			lytSales.Children.Add(lblMTDLY_val, 1, 0);
			lytSales.Children.Add(lblYTDLY, 2, 0);
			lytSales.Children.Add(lblYTDLY_val, 3, 0);
			lytSales.Children.Add(lblMTDTY, 0, 1);
			lytSales.Children.Add(lblMTDTY_val, 1, 1);
			lytSales.Children.Add(lblYTDTY, 2, 1);
			lytSales.Children.Add(lblYTDTY_val, 3, 1);
			lytSales.Children.Add(lblMTDGROWTH, 0, 2);
			lytSales.Children.Add(lblMTDGROWTH_val, 1, 2);
			lytSales.Children.Add(lblYTDGROWTH, 2, 2);
			lytSales.Children.Add(lblYTDGROWTH_val, 3, 2);

			//Setting All UI 
			Title = "Sales Report";

			mtd_ytd_Switch = new MySwitch { WidthRequest = 50 };
			// The caption left of the switch reads "YTD" and the one right of it "MTD", so toggled
			// on means IsMTD is true. The volume switch below follows the same pattern with
			// "VOLUME".
			mtd_ytd_Switch.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, "IsMTD");

			var lblSwitch1_val1 = new Label { FontSize = Values.SmallFont, Text = "YTD" };
			var lblSwitch1_val2 = new Label { FontSize = Values.SmallFont, Text = "MTD"};

			var mtd_ytd_stack = new StackLayout { HorizontalOptions = LayoutOptions.Start, Orientation = StackOrientation.Horizontal, Children = { 
					lblSwitch1_val1, 
					mtd_ytd_Switch, 
					lblSwitch1_val2
				}
			};

			vol_val_Switch = new MySwitch { WidthRequest = 50 };
			vol_val_Switch.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, "IsVol");
			var lblSwitch2_val1 = new Label { FontSize = Values.SmallFont, Text = "VALUE" };
			var lblSwitch2_val2 = new Label { FontSize = Values.SmallFont, Text = "VOLUME" };

			var vol_val_stack = new StackLayout { HorizontalOptions = LayoutOptions.End, Orientation = StackOrientation.Horizontal, Children = { 
					lblSwitch2_val1, 
					vol_val_Switch, 
					lblSwitch2_val2
				}
			};

			// Two equal columns just under half the screen each; a 360-unit-wide screen gives two
			// 170-unit columns.
			var switch_stack_width = Values.screen_width / 2 - 10;
			var switch_stacks = new Xamarin.Forms.Grid { HorizontalOptions = LayoutOptions.Center, RowDefinitions = { 				       			
				new RowDefinition{ Height = GridLength.Auto}
			} , ColumnDefinitions = {
					new ColumnDefinition { Width =  new GridLength(switch_stack_width)},
					new ColumnDefinition { Width =  new GridLength(switch_stack_width)}

				} 
			};

			switch_stacks.Children.Add(mtd_ytd_stack, 0, 0);
			switch_stacks.Children.Add(vol_val_stack, 1, 0);

			// Shows "Loading..." only until InitializeComponents sets the Title to the dealer
			// code.
			pkrDealer = new MyPicker
			{
				Title = "Loading...",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};

			var picker_width = Values.screen_width / 3;
			Style pickerStyle = new Style(typeof(Picker))
			{
				Setters = {
					new Setter { Property = Picker.WidthRequestProperty, Value = picker_width },
					new Setter { Property = Picker.HeightRequestProperty, Value = 30 },
					new Setter { Property = Picker.VerticalOptionsProperty, Value = LayoutOptions.Center  },
				}
			};

			var text_channel = new Label { Text = "Channel :", FontSize = Values.SmallFont};
			text_channel.VerticalOptions = LayoutOptions.Center;

			pkrChannel = new MyCustomPicker { Style = pickerStyle, Title = "Select Channel" };

			var text_month = new Label { Text = "Month :", FontSize = Values.SmallFont};
			text_month.VerticalOptions = LayoutOptions.Center;

			pkrMonth = new MyCustomPicker { Style = pickerStyle, Title = "Select Month" };

			var pickers_stack = new StackLayout { HorizontalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal, Children = { 
					text_channel, pkrChannel,
					text_month, pkrMonth
				}
			};

			//Header
			var headerText1 = new Label { WidthRequest = Values.screen_width * 3 / 6, Text = "", Style = Styles.headerText };
			headerText1.SetBinding(Label.TextProperty, "PRODUCT_TITLE");

			var headerText2 = new Label { WidthRequest = Values.screen_width / 6, Text = "", Style = Styles.headerText };
			headerText2.SetBinding(Label.TextProperty, "LY_TITLE");

			var headerText3 = new Label { WidthRequest = Values.screen_width / 6, Text = "", Style = Styles.headerText };
			headerText3.SetBinding(Label.TextProperty, "TY_TITLE");

			var headerText4 = new Label { WidthRequest = Values.screen_width / 6, Text = "GR%", Style = Styles.headerText };
			headerText4.SetBinding(Label.TextProperty, "GROWTH_TITLE");

			var headerStack = new StackLayout
			{
				BackgroundColor = Colors.orange,
				Orientation = StackOrientation.Horizontal,
				Children = { 
					headerText1, 
					headerText2, 
					headerText3, 
					headerText4
				}
			};

			lstSalesReport = new SalesReportListView
			{
				SeparatorVisibility = SeparatorVisibility.None
			};

			// Rows and their cell template both come from the view model, so a fetch that replaces
			// SalesReport refreshes the list.
			lstSalesReport.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "SalesReport");
			lstSalesReport.SetBinding(ItemsView<Cell>.ItemTemplateProperty, "SalesReport_Item");

			lblLastUpdated = new Label
			{ 
				FontSize = Values.SmallFont,
				TextColor = Color.Black
			};

			searchbar = new SearchBar
			{
				Placeholder = "Search"
			};

			// Every keystroke filters again against the view model's current SalesReport, so the
			// search applies to whatever the latest fetch loaded.
			searchbar.TextChanged +=  (object sender, TextChangedEventArgs e) =>	{				
				lstSalesReport.FilterLocations(searchbar.Text, _viewModel.SalesReport);
			};

			searchbar.SearchButtonPressed += (object sender, EventArgs e) => 	{
				lstSalesReport.FilterLocations(searchbar.Text, _viewModel.SalesReport);
			};

			//Main Stack
			MainStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					toolbar, 
					new StackLayout
					{
						Spacing = 0,
						Padding = new Thickness(10, 0),
						Children = {
							switch_stacks,
							pkrDealer,
							pickers_stack
						}
					},
					lytSales,
					new StackLayout
					{
						Padding = new Thickness(10, 0),
						Children = { 
							 searchbar, 
							headerStack, 
							lstSalesReport, 
							lblLastUpdated
						}
					},
					new BoxView { Color = Color.Transparent, HeightRequest = Values.BottomMargin }
				}
			};

			Content = MainStack;

			BackgroundImage = "dashboard_bg.png";
		}

		void SetupEventHandlers()
		{
			var tapRefresh = new TapGestureRecognizer();
			// The toolbar refresh icon repeats the fetch with the current filters. When offline it
			// only adds the offline notice.
			tapRefresh.Tapped += (sender, e) =>
			{
				if (ConnectivityService.IsConnected)
				{
					DialogService.Toast("Refreshing Sales Report", 2000);
					FetchSalesReport(ChannelFilter, MonthFilter);
				}
				else
				{
					// The offline notice is inserted at most once; it is removed only by
					// RemoveOtherMessages at the start of the next fetch's result handling.
					if (!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			};

			toolbar.imgRefresh.GestureRecognizers.Add(tapRefresh);

			pkrChannel.SelectedIndexChanged += (o, e) =>
			{
				// The filter is updated before the connectivity check, so a channel chosen offline
				// is kept and used by the next refresh.
				ChannelFilter = pkrChannel.Items[pkrChannel.SelectedIndex];

				if (ConnectivityService.IsConnected)
				{
					FetchSalesReport(ChannelFilter, MonthFilter);
				}
				else
				{
					if (!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			};

			pkrMonth.SelectedIndexChanged += (o, e) =>
			{
				// Same pattern as the channel picker: store the month number first, then fetch if
				// online.
				MonthFilter = Converter.MonthToInt(pkrMonth.Items[pkrMonth.SelectedIndex]);

				if (ConnectivityService.IsConnected)
				{
					FetchSalesReport(ChannelFilter, MonthFilter);
				}
				else
				{
					if (!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			};

			pkrDealer.SelectedIndexChanged += (o, e) =>
			{
				var dealer = pkrDealer.Items[pkrDealer.SelectedIndex];
				// Copies the chosen code into Title because FetchSalesReport reads the dealer from
				// Title, not from the selected item.
				pkrDealer.Title = dealer;

				if(ConnectivityService.IsConnected)
				{
					FetchSalesReport(ChannelFilter, MonthFilter);
				}
				else
				{
					if (!MainStack.Children.Contains(noInternet))
						MainStack.Children.Insert(LAST_POSITION, noInternet);
				}
			};
		}
	}


}
