/*
 * Shows a dealer's account statement for a date range: summary balances, per-document-type totals
 * that open detail pages, and a last-updated stamp. The constructor builds the layout first, opens
 * the dealer's SQLite database, shows any cached AccountDetail and Account rows, and refreshes
 * from ReportServices when online. fetchAccountDetails and fetchAccountStatement each replace
 * their cached table with the server result and update the labels or list. The GO button checks
 * the picked dates, saves them to Preferences and reruns both fetches, which read the range back
 * from there. Tapping a list row filters the cached Account table and opens a modal detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FenviLix
{
	public class viewAccountStatement : ContentView
	{
		static double margin = 2;
		/// <summary>
		/// Used as the padding on the left, top and right of the blue summary grid.
		/// </summary>
		static double padding = 10;
		MyDatePicker pkrDateFrom, pkrDateTo;
		Label lblOpeningVal, lblClosingBalVal, lblTotalDebitVal, lblTotalCreditVal, lblLastUpdated;
		ListView lstAccountData;
		StackLayout MainStack;
		SQLite.SQLiteConnection conn;
		CustomProgressBar pb;
		Label lblNoData;
		/// <summary>
		/// DesignReport_Account must run before anything else here, because it creates the labels,
		/// list and MainStack that the cache and fetch steps write to.
		/// </summary>
		public viewAccountStatement()
		{
			pb = new CustomProgressBar();
			lblNoData = new Label { Text = "No account statement found!" , HorizontalOptions = LayoutOptions.Center};
			Values.ActiveReport = Values.Reports.Accounts;
			DesignReport_Account();
			// The connection is per dealer code, and the tap handler and both fetch methods reuse
			// it.
			conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
			var accountDetailTable = conn.Table<AccountDetail>();
			var accountTable = conn.Table<Account>();
			if (accountDetailTable.Count() == 0)
			{
				if (ConnectivityService.IsConnected)
				{
					fetchAccountDetails();
				}
			}
			else
			{
				// The table is known to be non-empty here, so index 0 below always exists; only
				// the first detail row feeds the summary labels.
				var offlienAccountDetails = new List<AccountDetail>();
				foreach (var offlineAccDetails in conn.Table<AccountDetail>())
				{
					offlienAccountDetails.Add(offlineAccDetails);
				}
				Device.BeginInvokeOnMainThread(() =>
				{
					// Each balance is parsed as a double and rounded to a whole number, e.g.
					// 1234.6 becomes "Rs. 1235".
					lblOpeningVal.Text = "Rs. "+Math.Round(Convert.ToDouble(offlienAccountDetails[0].OPENING_BAL)).ToString();
					lblClosingBalVal.Text = "Rs. "+Math.Round(Convert.ToDouble(offlienAccountDetails[0].CLOSING_BAL)).ToString();
					lblTotalDebitVal.Text = "Rs. "+Math.Round(Convert.ToDouble(offlienAccountDetails[0].TOTAL_DEBIT)).ToString();
					lblTotalCreditVal.Text = "Rs. "+Math.Round(Convert.ToDouble(offlienAccountDetails[0].TOTAL_CREDIT)).ToString();
				});
				// The cached values stay on screen until the fetch overwrites them.
				if (ConnectivityService.IsConnected)
				{
					fetchAccountDetails();
				}
			}
			if (accountTable.Count() == 0)
			{
				if (ConnectivityService.IsConnected)
				{
					fetchAccountStatement();
				}
				else
				{
					// With no cache and no connection, the NoInternet view is appended below the
					// existing children.
					MainStack.Children.Add(new NoInternet());
				}
			}
			else
			{
				var offlineAccountData = new List<Account>();
				foreach (var offlineData in accountTable)
				{
					offlineAccountData.Add(offlineData);
				}
				// Each total adds up the Amount of rows whose DOC_DESC exactly equals one of the
				// given names; "Credit Documents" combines two names.
				var count1 = getCount(offlineAccountData, new string[] { "GST Invoice" });
				var count2 = getCount(offlineAccountData, new string[] { "Credit Memo w GST", "Cr for Ret w GST" });
				var count3 = getCount(offlineAccountData, new string[] { "Debit Memo"});
				var count4 = getCount(offlineAccountData, new string[] { "Collection - Regular" });
				var docType = new List<Account1>();
				docType.Add(new Account1() { Doc_Desc = "Invoice Details", Count = count1 });
				docType.Add(new Account1() { Doc_Desc = "Credit Documents", Count = count2 });
				docType.Add(new Account1() { Doc_Desc = "Debit Documents", Count = count3 });
				docType.Add(new Account1() { Doc_Desc = "Collection", Count = count4 });
				// Overall is the sum of the four category totals, so rows with any other DOC_DESC
				// are left out of it.
				docType.Add(new Account1() { Doc_Desc = "Overall", Count = count1 + count4 + count2 + count3 });
				Device.BeginInvokeOnMainThread(() =>
				{
					// The last cached row supplies the last-updated timestamp.
					var lastUpdated = offlineAccountData.Last();
					lstAccountData.IsEnabled = true;
					lstAccountData.ItemsSource = docType;
					lblLastUpdated.Text = "Last Updated On : "+lastUpdated.LastUpdated.ToString(Values.DateTimeFormat);
				});
			}
			// The Account table is counted again here rather than reusing the earlier result, so a
			// connected device with cached rows refreshes the list, while an offline one keeps the
			// cached list and adds a NoInternet notice.
			if (accountTable.Count()!=0)
			{
				if (ConnectivityService.IsConnected)
				{
					fetchAccountStatement();
				}
				else
				{
					var lastUpdated = accountTable.Last();
					MainStack.Children.Add(new NoInternet());
					lblLastUpdated.Text = "Last Updated On : "+lastUpdated.LastUpdated.ToString(Values.DateTimeFormat);
				}
			}
				
		}
			
		/// <summary>
		/// Loads summary figures for the saved date range. It returns without changes when the
		/// result is null, is not a List&lt;AccountDetail&gt;, or is empty, so the cache and labels
		/// keep their old values.
		/// </summary>
		async void fetchAccountDetails()
		{
			var accDetailsData = await ReportServices.getAccountDetails(Preferences._accountDateFrom, Preferences._accountDateTo);
			var data = accDetailsData as List<AccountDetail>;
			if (data == null)
			{
				return;
			}
			if (data.Count == 0)
			{
				return;
			}
			else
			{
				// Both branches insert every fetched row; the check only decides whether old rows
				// are deleted first.
				if (conn.Table<AccountDetail>().Count() != 0)
				{
					conn.DeleteAll<AccountDetail>();
					foreach (AccountDetail accDetail in data)
					{
						conn.Insert(accDetail);
					}	
				}
				else
				{
					foreach (AccountDetail accDetail in data)
					{
						conn.Insert(accDetail);
					}
				}
			}
			Device.BeginInvokeOnMainThread(() =>
			{
			    // As with the cached values, the first fetched row supplies all four summary
			    // labels.
			    lblOpeningVal.Text = "Rs. "+Math.Round(Convert.ToDouble(data[0].OPENING_BAL)).ToString();
			    lblClosingBalVal.Text = "Rs. "+Math.Round(Convert.ToDouble(data[0].CLOSING_BAL)).ToString();
			    lblTotalDebitVal.Text = "Rs. "+Math.Round(Convert.ToDouble(data[0].TOTAL_DEBIT)).ToString();
				lblTotalCreditVal.Text = "Rs. "+Math.Round(Convert.ToDouble(data[0].TOTAL_CREDIT)).ToString();
			});
		}
		/// <summary>
		/// Fetches statement rows for the saved date range while a progress bar is shown, then
		/// caches them and fills the category list. The progress bar is removed on every exit path.
		/// </summary>
		async void fetchAccountStatement()
		{
			MainStack.Children.Add(pb);
			var accountData = await ReportServices.getAccountStatement(Preferences._accountDateFrom, Preferences._accountDateTo);
			var d = accountData as List<Account>;
			if (d == null)
			{
				MainStack.Children.Remove(pb);
				return;
			}
			if (d.Count == 0)
			{
				MainStack.Children.Remove(pb);
				// Removing any existing "no data" label before inserting it keeps repeated empty
				// results from adding it twice.
				if(MainStack.Children.Contains(lblNoData))
				{
					MainStack.Children.Remove(lblNoData);
				}
				// Index 2 puts the message right after the date grid and summary grid, above the
				// list view.
				MainStack.Children.Insert(2,lblNoData);
				return;
			}
			// Non-empty data clears a "no data" message left by an earlier empty result.
			if (MainStack.Children.Contains(lblNoData))
			{
				MainStack.Children.Remove(lblNoData);
			}
			var count1 = getCount(d, new string[] { "GST Invoice" });
			var count2 = getCount(d, new string[] { "Credit Memo w GST", "Cr for Ret w GST" });
			var count3 = getCount(d, new string[] { "Debit Memo" });
			var count4 = getCount(d, new string[] { "Collection - Regular" });
			var docType = new List<Account1>();
			docType.Add(new Account1() { Doc_Desc = "Invoice Details", Count = count1});
			docType.Add(new Account1() { Doc_Desc = "Credit Documents", Count = count2 });
			docType.Add(new Account1() { Doc_Desc = "Debit Documents", Count = count3 });
			docType.Add(new Account1() { Doc_Desc = "Collection", Count = count4 });
			docType.Add(new Account1() { Doc_Desc = "Overall", Count = count1 + count4 + count2 + count3 });			
			if (conn.Table<Account>().Count() == 0)
			{
				foreach (Account accDetail in d)
				{
					conn.Insert(accDetail);
				}
			}
			else
			{
				
				// If deleting or inserting fails, an error dialog is shown but the list below is
				// still filled from the fetched data.
				try
				{
					conn.DeleteAll<Account>();
					foreach (Account accDetail in d)
					{
						conn.Insert(accDetail);
					}
				}
				catch (Exception)
				{
					DialogService.ShowError("Database error", 2000);
				}

			}
			// The timestamp comes from the last row the server returned.
			var lastUpdated = d.Last();
			lblLastUpdated.Text = "Last Updated On : "+lastUpdated.LastUpdated.ToString(Values.DateTimeFormat);
			lstAccountData.IsEnabled = true;
			lstAccountData.ItemsSource = docType;
			MainStack.Children.Remove(pb);
		}
		/// <summary>
		/// Adds up the Amount of each row whose DOC_DESC exactly matches any name in DocType,
		/// converting each Amount with Convert.ToInt32. For example, two "GST Invoice" rows with
		/// amounts 3 and 5 give 8. An empty list gives 0.
		/// </summary>
		int getCount(List<Account> data, string[] DocType) {
			int count = 0;
			foreach (Account accData in data) {
				foreach (var docType in DocType) {
					if (accData.DOC_DESC == docType)
					{
						count = count + Convert.ToInt32(accData.Amount);
					}
				}
			}
			return count;
		}
		void DesignReport_Account()
		{
			// Each date column gets 40% of the screen width and the GO column gets 20%, each minus
			// 10; for a screen width of 400 that is 150, 150 and 70.
			double dateWidth = Values.screen_width * .4 - 10;
			double goWidth = Values.screen_width * .2 - 10;
			Style datePickerStyle = new Style(typeof(DatePicker))
			{
				Setters = {
				new Setter { Property = DatePicker.WidthRequestProperty, Value = dateWidth },
				new Setter { Property = DatePicker.HeightRequestProperty, Value = 30 },
				new Setter { Property = DatePicker.VerticalOptionsProperty, Value = LayoutOptions.Center },
			}
			};
			Label lblDateFrom = new Label { Text = "Date From :" , FontSize = Values.SmallFont , VerticalOptions = LayoutOptions.Center};
			pkrDateFrom = new MyDatePicker
			{
				Format = Values.DateFormat,
				MaximumDate = DateTime.Now,
				Style = datePickerStyle,
				Date = Preferences._accountDateFrom
			};
			Label lblDateTo = new Label { Text = "Date To :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
			pkrDateTo = new MyDatePicker
			{
				Format = Values.DateFormat,
				MaximumDate = DateTime.Now,
				Style = datePickerStyle,
				Date = Preferences._accountDateTo
			};
			Button btnGo = new Button
			{
				Text = "GO",
				FontSize = Values.SmallFont,
				TextColor = Color.White,
				BackgroundColor = Colors.goColor
			};
			Grid gridForDate = new Grid {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				RowDefinitions = { new RowDefinition { Height = new GridLength()
										   },
					new RowDefinition { Height = GridLength.Auto}
	                                   },
				ColumnDefinitions = { 
										new ColumnDefinition{Width = new GridLength(dateWidth, GridUnitType.Absolute)},
										new ColumnDefinition{Width = new GridLength(dateWidth,GridUnitType.Absolute)},
										new ColumnDefinition{Width = new GridLength(goWidth,GridUnitType.Absolute)}
									},
				RowSpacing=0,
			};
			// Labels go in row 0 and the pickers and GO button in row 1, so each label sits above
			// its picker.
			gridForDate.Children.Add(lblDateFrom, 0, 0);
			gridForDate.Children.Add(lblDateTo, 1, 0);
			gridForDate.Children.Add(pkrDateFrom, 0, 1);
			gridForDate.Children.Add(pkrDateTo, 1, 1);
			gridForDate.Children.Add(btnGo,2,1);
            // 10 is kept for phones and any other idiom; only tablets get 12.
            double FontSize = 10;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                FontSize = 10;
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                FontSize = 12;
            }
			Style theme2 = new Style(typeof(Label))
			{
				Setters = {
					new Setter { Property = Label.TextColorProperty, Value = Color.White },
					new Setter { Property = Label.FontSizeProperty, Value = FontSize },
					new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
				}
			};
			Label lblStatement = new Label()
			{
				Style = theme2,
				Text = "STATEMENT AS ON " + DateTime.Now.ToString("dd/MM/yy hh:mm"),
				TextColor = Color.FromHex("ffc462")
			};
			Label lblOpening = new Label()
			{
				Style = theme2,
				Text = "Opening Balance    :"
			};
			lblOpeningVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblTotalDebit = new Label()
			{
				Style = theme2,
				Text = "Total Debit        :"
			};
			lblTotalDebitVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblTotalCredit = new Label()
			{
				Style = theme2,
				Text = "Total Credit       :"
			};
			lblTotalCreditVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblAmount = new Label()
			{
				Style = theme2,
				Text = "Amount In Rs.      :"
			};
			Label lblAmountVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblClosingBal = new Label()
			{
				Style = theme2,
				Text = "Closing Balance      :"
			};
			lblClosingBalVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblDebitItem = new Label()
			{
				Style = theme2,
				Text = "Debit Item         :"
			};
			Label lblDebitItemVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Label lblCreditItem = new Label()
			{
				Style = theme2,
				Text = "Credit Item        :"
			};
			Label lblCreditItemVal = new Label()
			{
				Style = theme2,
				Text = ".."
			};
			Grid gridsummary = new Grid
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				RowDefinitions = {
					new RowDefinition { Height = new GridLength( 1, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength( 1, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength( 1, GridUnitType.Star) },
				},
				BackgroundColor = Color.FromHex("137abf"),
				Padding = new Thickness(padding, padding, padding, 0)
			};
			// The statement heading spans columns 0 to 3 of row 0; the balance label and value
			// pairs fill rows 1 and 2.
			gridsummary.Children.Add(lblStatement, 0, 4, 0, 1);
			gridsummary.Children.Add(lblOpening, 0, 1);
			gridsummary.Children.Add(lblOpeningVal, 1, 1);
			gridsummary.Children.Add(lblTotalDebit, 2, 1);
			gridsummary.Children.Add(lblTotalDebitVal, 3, 1);
			gridsummary.Children.Add(lblClosingBal, 0, 2);
			gridsummary.Children.Add(lblClosingBalVal, 1, 2);
			gridsummary.Children.Add(lblTotalCredit, 2, 2);
			gridsummary.Children.Add(lblTotalCreditVal, 3, 2);
			lstAccountData = new ListView
			{
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(typeof(Account_Item1)),
				ItemsSource = null,
				SeparatorVisibility = SeparatorVisibility.None,
				SeparatorColor = Color.FromHex("#ddd") ,
				IsEnabled = false
			};
			lblLastUpdated = new Label { FontSize = Values.SmallFont, TextColor = Color.Black};
			MainStack = new StackLayout
			{
				Children = {
					gridForDate,
					gridsummary,
					lstAccountData,
					lblLastUpdated
				}
			};
			base.Content = MainStack;
			// Opens a modal page listing the cached Account rows for the tapped category. A
			// category whose total is zero only shows a toast.
			lstAccountData.ItemTapped += async (sender, e) =>
			{
				var item = e.Item as Account1;
				if (item.Count == 0)
				{
					DialogService.Toast("No Item found!",2000);
					return;
				}
				var db = conn.Table<Account>();
				var list = new List<Account>();
				// Detail pages match with Contains, while the totals use exact equality, so a page
				// can list rows whose DOC_DESC only contains the category text.
				if (item.Doc_Desc.Equals("Invoice Details"))
				{
					foreach (Account detail in db.Where(detail => detail.DOC_DESC.Contains("GST Invoice")))
					{
						list.Add(detail);
					}
					var invoicePage = new NavigationPage(new AccountDetailPage(list, item.Doc_Desc)) {BarTextColor = Colors.orange};
					// Navigation goes through the grandparent view, so this view must be hosted
					// two levels deep when a row is tapped.
					await Parent.ParentView.Navigation.PushModalAsync(invoicePage);
					
				}
				if (item.Doc_Desc.Equals("Credit Documents"))
				{
					foreach (var detail in db.Where(detail => 
						   detail.DOC_DESC.Contains("Credit Memo w GST")
						|| detail.DOC_DESC.Contains("Cr for Ret w GST")))
					{
						list.Add(detail);
					}
					 var creditPage = new NavigationPage(new AccountDetailPage(list, item.Doc_Desc)) {BarTextColor = Colors.orange};
					await Parent.ParentView.Navigation.PushModalAsync(creditPage);
				}
				if (item.Doc_Desc.Equals("Debit Documents"))
				{
					foreach (Account detail in db.Where(detail => detail.DOC_DESC.Contains("Debit Memo")))
					{
						list.Add(detail);
					}
					var debitPage = new NavigationPage(new AccountDetailPage(list, item.Doc_Desc)) {BarTextColor = Colors.orange};
					await Parent.ParentView.Navigation.PushModalAsync(debitPage); 
				}
				if(item.Doc_Desc.Equals("Collection"))
				{
					foreach (Account detail in db.Where(detail => detail.DOC_DESC.Contains("Collection - Regular")))
					{
						list.Add(detail);
					}
					var collectionPage = new NavigationPage(new AccountDetailPage(list, item.Doc_Desc)) {BarTextColor = Colors.orange};
					await Parent.ParentView.Navigation.PushModalAsync(collectionPage); 
				}
				if(item.Doc_Desc.Equals("Overall"))
				{
					// Overall lists every cached row, including those whose DOC_DESC is outside
					// the four categories.
					foreach (Account detail in db)
					{
						list.Add(detail);
					}

					 // Rows are sorted by DOC_DATE newest first and then grouped by date; grouping
					 // keeps first-seen order, so the date groups also run newest first.
					 var overallPage = new NavigationPage(new OverallDetailPage(new System.Collections.ObjectModel.ObservableCollection<Grouping<DateTime, Account>>((from detail in list
																																orderby detail.DOC_DATE descending
																																group detail by detail.DOC_DATE into billGroup
																																select new Grouping<DateTime, Account>(billGroup.Key, billGroup))))) { BarTextColor = Colors.orange };
					 await Parent.ParentView.Navigation.PushModalAsync(overallPage);
				}
			};
			// Only the GO button triggers a refresh; changing a picker alone does nothing.
			btnGo.Clicked += FilterResult;
		}

		void FilterResult(object sender, EventArgs e)
		{
			DateChangeEvent(pkrDateFrom.Date, pkrDateTo.Date);
		}
		/// <summary>
		/// Checks the range in order: no date after today, From not after To, then a span of at
		/// most 7 days. For example, the 1st to the 8th (7 days) is accepted, and the 1st to the
		/// 9th is rejected with the days warning.
		/// </summary>
		void DateChangeEvent(DateTime frmDate, DateTime toDate)
		{
			if (toDate > DateTime.Now.Date|| frmDate>DateTime.Now.Date)
			{
				DialogService.WarnToast("Warning", "Date cannot be greater than today!", 3000);
				return;
			}
			if(toDate<frmDate)
			{
				DialogService.WarnToast("Warning", Strings.FRM_TO_DATE_ERROR,3000);
				return;
			}
			if ((toDate - frmDate).TotalDays <= 7)
			{
				if (ConnectivityService.IsConnected)
				{
					// The dates are saved before fetching because both fetch methods read the
					// range from Preferences.
					Preferences._accountDateFrom = frmDate;
					Preferences._accountDateTo = toDate;
					// Both fetches are async void and are not awaited, so they run at the same
					// time.
					fetchAccountStatement();
					fetchAccountDetails();
				}
				else
				{
					// Offline, the saved dates are left unchanged and only a NoInternet notice is
					// appended.
					MainStack.Children.Add(new NoInternet());
				}
			}
			else
			{
				DialogService.WarnToast("Warning", Strings.DAYS_DIFF_ERROR,3000);
			}
		}
	}
}
