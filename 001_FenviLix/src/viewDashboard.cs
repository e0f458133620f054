/*
 * Builds a dealer dashboard view of account figures and keeps a copy of them in a per-dealer
 * SQLite database, so the last known values can be shown before any network call. The dealer-code
 * constructor builds the layout, shows the cached Dashboard row, and then calls loadDashboard when
 * connected or adds a NoInternet view when not. loadDashboard fetches the cart ids and the STP
 * list first. It then requests each figure in turn, animates it into its label and saves it into a
 * single Dashboard row, and also replaces the cached OverDue rows. The tap handlers read those
 * OverDue rows back, group them by due date and open a detail page, so they depend on conn, which
 * only the dealer-code constructor sets.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenviLix.Models.HybrisDataModels;
using Xamarin.Forms;
using FenviLix.Services;
using Rg.Plugins.Popup.Extensions;

namespace FenviLix
{
	public class viewDashboard : ContentView
	{
		/// <summary>
		/// Root layout. loadDashboard appends and removes waitAnim here, and the constructor
		/// appends NoInternet, so both appear below the order button.
		/// </summary>
		StackLayout mainContainer;
		Label lblBlankChequeVal;
		Label lblCreditLimitVal;
		Label lblColPerfVal;
		Label lblAmountDue7Val;
		Label lblNetOutstandingVal;
		Label lblOverDueAmtVal;
		Label lblTodayAmtDueVal;
		Label lblLastUpdated;
		Button btnOpenOrderLandingPage;
		/// <summary>
		/// Created visible and running, so it shows only while it is a child of mainContainer.
		/// </summary>
		ActivityIndicator waitAnim = new ActivityIndicator { IsVisible = true, IsRunning = true };
		StackLayout lytBlankCheque;
		private const int serviceCount = 5;
		private int counter;
		/// <summary>
		/// Passed to GetConnection to pick the SQLite database that holds this dealer's cached
		/// data.
		/// </summary>
		readonly string DealerCode;
		/// <summary>
		/// Assigned only in the dealer-code constructor. With the parameterless constructor it
		/// stays unset, so loadDashboard and the tap handlers need the other constructor.
		/// </summary>
		SQLiteConnection conn;
		public viewDashboard()
		{
			DesignDashboard();
		}

		/// <summary>
		/// Shows DashboardPopup as an overlay through the Rg.Plugins.Popup navigation extension.
		/// </summary>
		public async Task getPopup()
		{
			await Navigation.PushPopupAsync(new Views.Popup.DashboardPopup());
		}

		/// <summary>
		/// Shows cached figures at once and then refreshes them. DesignDashboard must run first
		/// because every label field used below is created there.
		/// </summary>
		public viewDashboard(string dealerCode)
		{
			DealerCode = dealerCode;

			DesignDashboard();

			conn = DependencyService.Get<ISQLite>().GetConnection(DealerCode);


			TableQuery<Dashboard> query = conn.Table<Dashboard>();     

			// With no cached row there is nothing to show, so it either fetches live data or shows
			// NoInternet, and returns early to skip the copy loop.
			if (query.Count() == 0)
			{
				if (ConnectivityService.IsConnected)
				{
					loadDashboard();
				}
				else
				{
					mainContainer.Children.Add(new NoInternet());
				}
				return;
			}

			// Every cached row is copied to the labels, and a later row overwrites an earlier one.
			// loadDashboard keeps the table at one row.
			foreach (Dashboard data in query)
			{
				lblBlankChequeVal.Text = data.BlankCheque;
				lblCreditLimitVal.Text = data.CreditLimit;
				lblColPerfVal.Text = data.ColPerf;
				lblAmountDue7Val.Text = data.AmountDue7;
				lblNetOutstandingVal.Text = data.NetOutstanding;
				lblOverDueAmtVal.Text = data.OverDueAmt;
				lblTodayAmtDueVal.Text = data.TodayAmtDue;
				lblLastUpdated.Text = "Last Updated On : "+ data.LastUpdated.ToString(Values.DateTimeFormat);
			}
			counter = 0;

			// Cached values stay visible while the refresh runs, and the refresh replaces them
			// label by label.
			if (ConnectivityService.IsConnected)
			{
				loadDashboard();
			}
			else
			{
				mainContainer.Children.Add(new NoInternet());
			}
		}

		/// <summary>
		/// async void, so the constructor does not wait for it and returns while the figures are
		/// still loading. The order is main cart id, STP list, PSO cart id, then the figures, each
		/// awaited before the next starts.
		/// </summary>
		async void loadDashboard()
		{
			mainContainer.Children.Add(waitAnim);
			
			// Not part of dashboad
			Values.Cart_ID = string.Empty;
			// The id is cleared just above, so this test passes on every load and a cart id is
			// fetched each time.
			if (Values.Cart_ID == null || Values.Cart_ID == string.Empty)
			{
				Values.Cart_ID = await GetCartID();
			}

			// Awaited before the figures, so the STP table is refreshed before any dashboard value
			// changes.
			await getSTPDetails();

            // PSO Cart_ID
            Values.PSOCart_ID = string.Empty;
            if (Values.PSOCart_ID == null || Values.PSOCart_ID == string.Empty)
            {
				Values.PSOCart_ID = await getPSOCart();
            }

			// Collects every fetched value so they can be saved together as the single cached row
			// at the end.
			Dashboard data = new Dashboard();

			// Each service call is awaited in turn. populateData is not awaited, so a label's
			// animation runs while the next request is in flight.
			string blankCheque = await DashboardServices.getBlankCheque();
			populateData(lblBlankChequeVal, blankCheque);
			data.BlankCheque = blankCheque;

			string creditLimit = await DashboardServices.getCreditLimit();
			populateData(lblCreditLimitVal, creditLimit);
			data.CreditLimit = creditLimit;
            


			string collPerf = await DashboardServices.getColnPerf();
			populateData(lblColPerfVal, collPerf);
			data.ColPerf = collPerf;


			string netOutstanding = await DashboardServices.getNetOutstanding();
			populateData(lblNetOutstandingVal, netOutstanding);
			data.NetOutstanding = netOutstanding;


			List<OverDue> overdueList = await DashboardServices.getOverdueList();
			// A null list is handled as an empty one.
			if (overdueList == null)
			{
				overdueList = new List<OverDue>();
			}
			// An empty list skips the overdue block, so the OverDue rows stay as they were.
			if (overdueList.Count > 0)
			{
				// Clearing and re-inserting the OverDue table is queued to the main thread, so it
				// may finish after the labels below have been updated.
				Device.BeginInvokeOnMainThread(()=>{
					conn.DeleteAll<OverDue>();
					foreach (OverDue due in overdueList)
					{
						conn.Insert(due);
					}
				});
				
				// These totals are parsed from the in-memory list, not from the table queued
				// above.
				string overDueAmount = DashboardServices.parseOverdueAmt(overdueList);
				populateData(lblOverDueAmtVal, overDueAmount);
				data.OverDueAmt = overDueAmount;
				string amountDue7 = DashboardServices.parseAmountDue7(overdueList);
				populateData(lblAmountDue7Val, amountDue7);
				data.AmountDue7 = amountDue7;
				string todayAmtDue = DashboardServices.parseTodayAmt(overdueList);
				populateData(lblTodayAmtDueVal, todayAmtDue);
				data.TodayAmtDue = todayAmtDue;
			}

                // The timestamp is set even when the overdue block was skipped. In that case the
                // three overdue fields of data keep their defaults in the saved row.
                data.LastUpdated = DateTime.Now;
                lblLastUpdated.Text = "Last Updated On : " + data.LastUpdated.ToString(Values.DateTimeFormat);



                // Saving data offline
                TableQuery<Dashboard> query = conn.Table<Dashboard>();
                // Deleting before inserting keeps exactly one Dashboard row, which is what the
                // constructor's copy loop expects.
                conn.DeleteAll<Dashboard>();
                conn.Insert(data);
				// Removing the spinner is the last step, so it stays on screen until every awaited
				// call above has completed.
				mainContainer.Children.Remove(waitAnim);
		}


		/// <summary>
		/// Refreshes the cached STP list from the service for DealerInfo.dealerCode. It replaces
		/// the table only when the service returns a list.
		/// </summary>
		public async Task getSTPDetails()
		{
            List<STPData> localstp = new List<STPData>();
            // Avail the stp list
            List<STPData> stpdata = await OCCServices.getAllSTPList(DealerInfo.dealerCode);
			STPData stp = new STPData();
			if (stpdata != null)
			{
                // Push the data into local sqlite
                foreach (STPData data in stpdata)
                {
                    // Only code, createdDate and name are copied into the new objects that get
                    // stored.
                    localstp.Add(new STPData
                    {
                        code = data.code,
                        createdDate = data.createdDate,
                        name = data.name
                    });
                }
                conn.DeleteAll<STPData>();
                // The second argument of sqlite-net's InsertAll runs all the inserts in one
                // transaction.
                conn.InsertAll(localstp, true);

            }
            else
			{
				// On a null list the STP table keeps its old rows, and only the loading dialog is
				// hidden.
				UserDialogs.Instance.HideLoading();
			}
		}

		/// <summary>
		/// Returns the existing cart id, or else creates a cart and returns its code. If both calls
		/// return null it returns "0". For example, getCartID gives null and createCart gives a
		/// cart coded X, so the result is X.
		/// </summary>
		async Task<string> GetCartID()
		{
			string cartID = await OCCServices.getCartID();
			if (cartID == null)
			{// no cart available, create one
				CreateCartData cartData = await OCCServices.createCart();
				if (cartData == null)
				{
					return "0";
				}
				else
				{
					return cartData.code;
				}
			}
			else
			{
				return cartID;
			}
		}

        // PSO Cart_ID
        async Task<string> getPSOCart()
        {
            string PSOCartID = await OCCServices.getCartIDPSO();
            if (PSOCartID == null)
            {// no cart available, create one
                CreateCartData cartData = await OCCServices.createCartPSO();
                if (cartData == null)
                {
                    return "0";
                }
                else
                {
                    return cartData.code;
                }
            }
            else
            {
                return PSOCartID;
            }
        }

		/// <summary>
		/// Pulses the label to 1.5 times its size over 100 ms, sets the value style and text, and
		/// then scales it back to 1. view must be a Label or a subclass such as UnderlineLable, or
		/// the cast throws.
		/// </summary>
		async void populateData(View view, string value)
		{
			var label = (Label)view;

			// ConfigureAwait(true) resumes on the captured UI context, so Style and Text are set
			// on the main thread.
			await label.ScaleTo(1.5, 100, Easing.BounceIn).ConfigureAwait(true);
			label.Style = Styles.ValueStyle;
			label.Text = value;
			await label.ScaleTo(1, 100, Easing.Linear);
		}

		/// <summary>
		/// Fills every label from a saved Dashboard. Each label is pulsed up and down before its
		/// text changes, one after another, about 200 ms each, so seven labels take about 1.4 s.
		/// </summary>
		async void populateData(Dashboard data)
		{

			await lblBlankChequeVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblBlankChequeVal.ScaleTo(1, 100, Easing.Linear);
			lblBlankChequeVal.Style = Styles.ValueStyle;
			lblBlankChequeVal.Text = data.BlankCheque;

			await lblColPerfVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblColPerfVal.ScaleTo(1, 100, Easing.Linear);
			lblColPerfVal.Style = Styles.ValueStyle;
			lblColPerfVal.Text = data.ColPerf;

			await lblCreditLimitVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblCreditLimitVal.ScaleTo(1, 100, Easing.Linear);
			lblCreditLimitVal.Style = Styles.ValueStyle;
			lblCreditLimitVal.Text = data.CreditLimit;

			await lblNetOutstandingVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblNetOutstandingVal.ScaleTo(1, 100, Easing.Linear);
			lblNetOutstandingVal.Style = Styles.ValueStyle;
			lblNetOutstandingVal.Text = data.NetOutstanding;

			await lblOverDueAmtVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblOverDueAmtVal.ScaleTo(1, 100, Easing.Linear);
			lblOverDueAmtVal.Style = Styles.ValueStyle;
			lblOverDueAmtVal.Text = data.OverDueAmt;

			await lblTodayAmtDueVal.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblTodayAmtDueVal.ScaleTo(1, 100, Easing.Linear);
			lblTodayAmtDueVal.Style = Styles.ValueStyle;
			lblTodayAmtDueVal.Text = data.TodayAmtDue;

			await lblAmountDue7Val.ScaleTo(1.5, 100, Easing.BounceIn);
			await lblAmountDue7Val.ScaleTo(1, 100, Easing.Linear);
			lblAmountDue7Val.Style = Styles.ValueStyle;
			lblAmountDue7Val.Text = data.AmountDue7;
		}

		/// <summary>
		/// Creates every label field, layout and handler that the rest of the class uses. Both
		/// constructors call it before anything else touches these fields.
		/// </summary>
		void DesignDashboard()
		{
			// Caption style: blue subtitle text, medium font, placed at the start of each row.
			Style labelStyle = new Style(typeof(Label))
			{
				BaseResourceKey = Device.Styles.SubtitleStyleKey,
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value =Color.FromHex("137abf") },
					new Setter { Property = Label.FontSizeProperty, Value = Values.MediumFont },
					new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
					new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center }
				}
			};

			Style labelValueStyle = new Style(typeof(Label))
			{
				BaseResourceKey = Device.Styles.SubtitleStyleKey,
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value =Color.Black },
					new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
					new Setter { Property = Label.FontSizeProperty, Value = Values.MediumFont },
					new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.End },
					new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center }
				}
			};

			// Style for the separator images placed between the rows of the key information frame.
			Style imageView = new Style(typeof(Xamarin.Forms.Image))
			{
				Setters =
				{
					new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
					new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("line.png") }
				}
			};
            
			Image bulletImg = new Image()
			{
				Source = ImageSource.FromFile("bullet.png"),
                WidthRequest = 10,
                HeightRequest = 10
			};

			Label headerLbl = new Label()
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Color.Black,
				FontSize = Values.SmallFont,
				Text = "KEY INFORMATION OF MY ACCOUNT",
			};

			StackLayout headerContainer = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					bulletImg,
					headerLbl
				}
			};

			Label blankChequeLbl = new Label()
			{
				Style = labelStyle,
				Text = "Blank Cheques : "
			};

			// The UnderlineLable rows (blank cheque, 7-day due, overdue, today's due) are the ones
			// given tap handlers below. ".." stays until data arrives.
			lblBlankChequeVal = new UnderlineLable()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};


			lytBlankCheque = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
						blankChequeLbl,
						lblBlankChequeVal
					}
			};

			Label collPerfLbl = new Label()
			{
				Style = labelStyle,
				Text = "Credit Limit : "
			};

			lblCreditLimitVal = new Label()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

			StackLayout lytCreditLimit = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
						collPerfLbl,
						lblCreditLimitVal
					}
			};




			Label dueAmt7 = new Label()
			{
				Style = labelStyle,
				Text = "Amount Due for next 7 days  : "
			};

			lblAmountDue7Val = new UnderlineLable()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

			StackLayout lytAmtDueMonth = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					dueAmt7,
					lblAmountDue7Val
				}
			};

            Label colPerfLbl = new Label()
			{
				Style = labelStyle,
                Text = "Collection Performance (%): ",
			};

			lblColPerfVal = new Label()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

            StackLayout lytColPerf = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
                        colPerfLbl,
                        lblColPerfVal

					}
			};

			Label netOutstandingLbl = new Label()
			{
				Style = labelStyle,
				Text = "Net Outstanding : "
			};

			lblNetOutstandingVal = new Label()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

			StackLayout lytNetOutstanding = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
						netOutstandingLbl,
						lblNetOutstandingVal
					}
			};

			Label overdueAmtLbl = new Label()
			{
				Style = labelStyle,
				Text = "Overdue Amount : "
			};

			lblOverDueAmtVal = new UnderlineLable()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

			StackLayout lytOverdue = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
						overdueAmtLbl,
						lblOverDueAmtVal
					}
			};

			Label todayAmtDueLbl = new Label()
			{
				Style = labelStyle,
				Text = "Today's Amount Due : "
			};

			lblTodayAmtDueVal = new UnderlineLable()
			{
				Style = Styles.redTextStyle,
				Text = ".."
			};

			StackLayout lytTodayAmtDue = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Children =
					{
						todayAmtDueLbl,
						lblTodayAmtDueVal
					}
			};

			// Holds the six rows in this order, with a line image between each pair.
			ContainerFrame KeyInfoContainer = new ContainerFrame
			{
				HasShadow = true,
				Padding = new Thickness(20),
				Content = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Children =
					{
						lytBlankCheque,
						new Image{ Style = imageView },
						lytCreditLimit,
						new Image{ Style = imageView },
						lytAmtDueMonth,
						new Image{ Style = imageView },
						lytNetOutstanding,
						new Image{ Style = imageView },
						lytOverdue,
						new Image{ Style = imageView },
						lytTodayAmtDue
					}
				}
			};

			lblLastUpdated = new Label{
				FontSize = Values.SmallFont,
				TextColor = Color.Black
			};

			btnOpenOrderLandingPage = new Button()
			{
				Image = (FileImageSource)"place_order_dashboard.png",
                BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center
			};
			// Only on iOS the order button is drawn at half scale.
			if (Device.OS == TargetPlatform.iOS)
			{
				btnOpenOrderLandingPage.Scale = 0.5;
			}

			mainContainer = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					headerContainer,
					new BoxView
					{
						Color = Color.Transparent,
						HeightRequest = 10
					},
					KeyInfoContainer,
					lblLastUpdated,
					btnOpenOrderLandingPage
				},
				Padding = new Thickness(Values.padding, 0)
			};

			Content = mainContainer;


			// GestureRecognizers
			TapGestureRecognizer chequeTapGestureRecognizer = new TapGestureRecognizer();
			// Opens the blank cheque page modally with its toolbar icon set to a back arrow.
			chequeTapGestureRecognizer.Tapped += (s, e) => {
				BlankChequePage blankChequePage = new BlankChequePage();
				blankChequePage.toolbar.imgNav.Source = ImageSource.FromFile("back.png");
				Navigation.PushModalAsync(blankChequePage);
			};
			lytBlankCheque.GestureRecognizers.Add(chequeTapGestureRecognizer);

			TapGestureRecognizer dueAmtTap = new TapGestureRecognizer();
			dueAmtTap.Tapped += amountDueTap;
			lytAmtDueMonth.GestureRecognizers.Add(dueAmtTap);

			TapGestureRecognizer overdueTap = new TapGestureRecognizer();
			overdueTap.Tapped += overdueTapped;
			lytOverdue.GestureRecognizers.Add(overdueTap);

			TapGestureRecognizer todayDueTap = new TapGestureRecognizer();
			todayDueTap.Tapped += todayDueTapped;
			lytTodayAmtDue.GestureRecognizers.Add(todayDueTap);

			// Values.IsOrderPageOpen blocks a second open while an order page is showing. The
			// button is dimmed and disabled during the attempt.
			btnOpenOrderLandingPage.Clicked += async (sender, e) => {
				if (Values.IsOrderPageOpen)
				{
					return;
				}
				else
				{
					btnOpenOrderLandingPage.IsEnabled = false;
					btnOpenOrderLandingPage.Opacity = 0.5;
					await btnOpenOrderLandingPage.ScaleTo(0.9, 100, Easing.Linear);
					await btnOpenOrderLandingPage.ScaleTo(1, 100, Easing.BounceIn);


					Values.IsOrderPageOpen = true;
					GASCall.Track_App_Page("Place Order");
					// If the data this check depends on has not loaded, it shows a wait toast and
					// clears the open flag so a later tap can try again.
					if (!Values.isParentSisterLoaded)
					{
						DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000);
						Values.IsOrderPageOpen = false;
						btnOpenOrderLandingPage.IsEnabled = true;
						return;
					}
					// The button is restored only after the modal push completes.
					await Navigation.PushModalAsync(new OrderMainPage());
					btnOpenOrderLandingPage.Opacity = 1;
					btnOpenOrderLandingPage.IsEnabled = true;
				}
			};
		}

		/// <summary>
		/// Lists cached OverDue rows due before midnight seven days ahead, including past-due ones.
		/// For example, at 10:00 on day D the cutoff is D+7 at 00:00, so rows due up to D+6 are
		/// included. Rows are grouped by exact DUE_DATE, one group per date.
		/// </summary>
		void amountDueTap(object sender, System.EventArgs e)
		{
			var date = DateTime.Now.Date.AddDays(7);
			TableQuery<OverDue> dueList = conn.Table<OverDue>().Where(dues => dues.DUE_DATE < date);
			ObservableCollection<Grouping<DateTime, OverDue>> dueGrouping 
				= new ObservableCollection<Grouping<DateTime, OverDue>>(
					dueList
					.GroupBy(due => due.DUE_DATE)
					.Select(dueGroup => new Grouping<DateTime, OverDue>(dueGroup.Key, dueGroup)));
			// An empty result only shows a warning toast. The detail page is still opened with no
			// groups.
			if (dueGrouping.Count() <= 0)
			{
				DialogService.WarnToast("Warning", "No item found, Please retry!", 2000);
			}
			var dueDayWiseList = new DashboardDetailPage(dueGrouping, "Amount Due 7 Days");
			Navigation.PushModalAsync(dueDayWiseList);
		}

		void overdueTapped(object sender, System.EventArgs e)
		{
			// The cutoff is the current instant, not the start of today. A row due at 00:00 today
			// counts as overdue once the time is past midnight.
			DateTime date = DateTime.Now;
			TableQuery<OverDue> dueList = conn.Table<OverDue>().Where(due => due.DUE_DATE < date);
			ObservableCollection<Grouping<DateTime, OverDue>> dueGrouping 
				= new ObservableCollection<Grouping<DateTime, OverDue>>(
					dueList
					.GroupBy(due => due.DUE_DATE)
					.Select(dueGroup => new Grouping<DateTime, OverDue>(dueGroup.Key, dueGroup)));
			if (dueGrouping.Count() <= 0)
			{
				DialogService.WarnToast("Warning", "No item found, Please retry!", 2000);
			}
			var overdues = new DashboardDetailPage(dueGrouping, "Overdue Amount");
			Navigation.PushModalAsync(overdues);
		}

		void todayDueTapped(object sender, System.EventArgs e)
		{
			DateTime date = DateTime.Now;
			// Same query as overdueTapped except for <=, which also takes a row whose DUE_DATE
			// equals the current instant.
			TableQuery<OverDue> dueList = conn.Table<OverDue>().Where(due => due.DUE_DATE <= date);
			ObservableCollection<Grouping<DateTime, OverDue>> dueGrouping 
				= new ObservableCollection<Grouping<DateTime, OverDue>>(
					dueList
					.GroupBy(due => due.DUE_DATE)
					.Select(dueGroup => new Grouping<DateTime, OverDue>(dueGroup.Key, dueGroup)));
			if (dueGrouping.Count() <= 0)
			{
				DialogService.WarnToast("Warning", "No item found, Please retry!", 2000);
			}
			var overdues = new DashboardDetailPage(dueGrouping, "Today Amount Due");
			Navigation.PushModalAsync(overdues);
		}
	}


}
