/*
 * Shows a date-filtered list of orders, grouped into one header row per order number and stored in
 * a local SQLite database, and opens invoice details when a row is tapped. A constructor first
 * shows any cached headers, then refreshes from the order service when online. A refresh replaces
 * the cached Order and OrderH tables with the fetched lines and rebuilds the headers through
 * GenerateOrder. The GO button validates the picked range, saves it to Preferences, and refetches
 * with those saved dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace FenviLix
{
    public class viewReportOrder : ContentView
    {
        private MyDatePicker pkrDateFrom, pkrDateTo;
        private Button btnGo;
        private StackLayout MainStack;
        /// <summary>
        /// Static, so every instance shares one connection; each constructor reassigns it, and the
        /// tap handler reaches it through the class name.
        /// </summary>
        private static SQLite.SQLiteConnection conn;
        private ListView lstOrders;
        private CustomProgressBar pb = new CustomProgressBar();
        /// <summary>
        /// Inserted at index 1 of MainStack when a fetch returns no orders, placing it between the
        /// date grid and the list.
        /// </summary>
        private Label lblNoData = new Label { Text = "No record found!", HorizontalOptions = LayoutOptions.Center };

        public viewReportOrder()
        {
			SetupUserInterface();
			SetupEventHandlers();
			conn = DependencyService.Get<ISQLite> ().GetConnection (DealerInfo.dealerCode);

			SQLite.TableQuery<OrderH> DetailT = conn.Table<OrderH> ();
			// With no cached headers there is nothing to show offline, so the list stays empty and
			// only the no-internet view is added.
			if (DetailT.Count () == 0) {
                if (ConnectivityService.IsConnected)
                {
                    fetchOrderData();
                }
                else
                {
                    MainStack.Children.Add(new NoInternet());
                }
            } else {
                List<OrderH> OrdersData = new List<OrderH>();
                foreach (OrderH inv in DetailT)
                {
                    OrdersData.Add(inv);
                }
                // Reversing the table order puts the most recently inserted header first.
                OrdersData.Reverse();
                Device.BeginInvokeOnMainThread(() => { lstOrders.ItemsSource = OrdersData; });

                if (ConnectivityService.IsConnected)
                {
                    fetchOrderData();
                }
                else{
                    MainStack.Children.Add(new NoInternet());
                }
            }
        }

        /// <summary>
        /// Same as the default constructor, except that with an empty cache a fetch is attempted
        /// only when the flag is true; with false, nothing is fetched or added.
        /// </summary>
        public viewReportOrder(Boolean flag)
        {
            SetupUserInterface();
            SetupEventHandlers();
            conn = DependencyService.Get<ISQLite> ().GetConnection (DealerInfo.dealerCode);

			SQLite.TableQuery<OrderH> DetailT = conn.Table<OrderH> ();
			if (DetailT.Count () == 0) {
                if (flag == true)
                {
                    if (ConnectivityService.IsConnected)
                    {
                        fetchOrderData();
                    }
                    else
                    {
                        MainStack.Children.Add(new NoInternet());
                    }
                }
            } else {
                List<OrderH> OrdersData = new List<OrderH>();
                foreach (OrderH inv in DetailT)
                {
                    OrdersData.Add(inv);
                }
                OrdersData.Reverse();
                Device.BeginInvokeOnMainThread(() => { lstOrders.ItemsSource = OrdersData; });
				if (ConnectivityService.IsConnected) {
					fetchOrderData ();
				} else {
					MainStack.Children.Add (new NoInternet ());
				}
            }
        }

        /// <summary>
        /// Fetches order lines for the dates in Preferences, so DateChangeEvent must store the
        /// picked dates before calling it.
        /// </summary>
        private async void fetchOrderData()
        {
            SQLite.TableQuery<Order> DetailT = conn.Table<Order>();
            List<OrderH> finalMList = new List<OrderH>();
            List<Order> orderList = new List<Order>();

            // The progress bar goes after the list and is removed on each path that receives a
            // service reply.
            MainStack.Children.Add(pb);

			if (!ConnectivityService.IsConnected)
            {
				DialogService.Toast(Strings.NO_INTERNET_CONNECTION,2000);						
				return;
			}

            DialogService.ShowLoading(Strings.ORDERS_FETCH);
            orderList = await FenviLix.Services.OCCServices.getOrders(Preferences._orderDateFrom, Preferences._orderDateTo);
            DialogService.HideLoading();

            // A null reply leaves the current list untouched; GenerateOrder returns null here
            // without touching the database.
            if (orderList == null)
            {
                MainStack.Children.Remove(pb);
                DialogService.HideLoading();
                finalMList = GenerateOrder(orderList);
                DialogService.Toast(Strings.ORDER_ERROR_MSG, 3000);
            }
            else if (orderList.Count == 0)
            {
                MainStack.Children.Remove(pb);
                if (MainStack.Children.Contains(lblNoData))
                    MainStack.Children.Remove(lblNoData);
                // Any earlier copy of the label is removed first so that it appears only once.
                MainStack.Children.Insert(1,lblNoData);
                lstOrders.ItemsSource = null;
                return;
            }
            else
            {
				if (MainStack.Children.Contains (lblNoData))
					MainStack.Children.Remove (lblNoData);
				// Existing rows are cleared before inserting, because GenerateOrder groups
				// everything in the Order table; without the delete, old lines would be summed
				// again and headers duplicated.
				if (DetailT.Count () == 0)
				{
					finalMList = GenerateOrder(orderList);
				}
				else
				{
					conn.DeleteAll<Order>();
					conn.DeleteAll<OrderH>();
					finalMList = GenerateOrder(orderList);
				}
				MainStack.Children.Remove(pb);
				lstOrders.ItemsSource = finalMList;
			}
        }

        /// <summary>
        /// Inserts each fetched line into the Order table, then builds one OrderH per distinct
        /// order number from every stored line, inserts it into OrderH and returns the headers in
        /// reverse group order; returns null for a null list.
        /// </summary>
        private List<OrderH> GenerateOrder(List<Order> DetailList)
        {
			SQLite.TableQuery<Order> DetailT = conn.Table<Order> ();
            List<OrderH> dList = new List<OrderH>();
            if (DetailList == null)
            {
                return null;
            }

			foreach (Order orderData in DetailList)
            {
				conn.Insert(orderData);
            }

			// Grouping runs over the whole Order table, not just DetailList, so previously stored
			// lines are included.
			var orderDistinct = from order in DetailT 
				                group order by order.orderNo into distinct 
				                select distinct;

			foreach (var dist in orderDistinct)
            {
                double orderSum = 0,iteSum = 0;
                string ordernum = dist.Key;
				// Only lines with exactly this order number are summed.
				SQLite.TableQuery<Order> oq = DetailT.Where (detail => detail.orderNo == ordernum);
				// Header fields come from the first line with a non-empty invoice number; a null
				// invoiceNo also passes the comparison.
				bool invoiceFound = false;
				Order invoicedOrder = new Order ();
				foreach (Order order in oq) {
					// Quantities are strings parsed as doubles: lines with orderQuantity "2" and
					// "3" and items "1" and "3" give OrderQty "5" and BilledQty "4".
					orderSum += Convert.ToDouble (order.orderQuantity);
					iteSum += Convert.ToDouble(order.items);
					if (order.invoiceNo != string.Empty && !invoiceFound) {
						invoicedOrder = order;
						invoiceFound = true;
					}
				}
				// With no invoiced line, the first line of the group supplies the header fields.
				if (!invoiceFound) {
					invoicedOrder = oq.FirstOrDefault();
				}
                OrderH newOrder = new OrderH
                {
					DistributionChannel = invoicedOrder.distributionChannel,
					OrderNo = invoicedOrder.orderNo,
					OrderDate = invoicedOrder.orderDate,
					InvoiceNumber = invoicedOrder.invoiceNo,
					InvoiceDate = invoicedOrder.invoiceDate,
					CurrentStatus = invoicedOrder.currentStatus,
                    OrderQty = orderSum.ToString(),
                    BilledQty = iteSum.ToString(),
					GSTInvoice = (invoicedOrder.gstInvno)
                };
				conn.Insert(newOrder);
                dList.Add(newOrder);
            }
            dList.Reverse();
            return dList;
        }

        private void SetupUserInterface()
        {
            // On a 360-wide screen each date column is 360*0.4-10 = 134 wide and the button column
            // 360*0.2-10 = 62.
            double width = Values.screen_width * 0.4 - 10;
            var pkrStyle = new Style(typeof(DatePicker))
            {
                Setters = {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = width },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 30 },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                }
            };
            Label lbl1 = new Label() { Text = "Date From :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };

            // Both pickers cap at today and start from the saved Preferences dates, so the range
            // shown matches the one last fetched.
            pkrDateFrom = new MyDatePicker
            {
				Format = Values.DateFormat,
                MaximumDate = DateTime.Now,
                Style = pkrStyle,
                Date = Preferences._orderDateFrom
            };

			Label lbl2 = new Label() { Text = "Date To :", FontSize = Values.SmallFont, VerticalOptions = LayoutOptions.Center };
            pkrDateTo = new MyDatePicker
            {
				Format = Values.DateFormat,
                MaximumDate = DateTime.Now,
                Style = pkrStyle,
                Date = Preferences._orderDateTo
            };

			btnGo = new Button() { Text = "GO", FontSize = Values.SmallFont, TextColor = Color.White, BackgroundColor = Colors.goColor };

            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = 
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(Values.screen_width * 0.2 - 10, GridUnitType.Absolute) },
                },
                RowSpacing = 0
            };
            grid.Children.Add(lbl1, 0, 0);
            grid.Children.Add(lbl2, 1, 0);
            grid.Children.Add(pkrDateFrom, 0, 1);
            grid.Children.Add(pkrDateTo, 1, 1);
            grid.Children.Add(btnGo, 2, 1);

            // Rows use Order_Item as their template while the source holds OrderH headers.
            lstOrders = new ListView() { HasUnevenRows = true, ItemTemplate = new DataTemplate(typeof(Order_Item)), SeparatorVisibility = SeparatorVisibility.None };

            // The date grid must remain at index 0 for the no-data label insertion to land before
            // the list.
            this.MainStack = new StackLayout
            {
                Spacing = 0,
                Children = 
                {
                    grid,
                    lstOrders
                }
            };

            this.Content = MainStack;
        }

		private void SetupEventHandlers() {
			// A tap opens the invoice for the tapped header, using cached Invoice rows when
			// present and otherwise fetching and caching them.
			lstOrders.ItemTapped += async (sender, e) => {
				var invo = e.Item as OrderH;
				try 
				{
					var invoiceNo = invo.InvoiceNumber;
					var invoDate = invo.InvoiceDate;
					var gstInvoice = invo.GSTInvoice;
					// Headers without an invoice number cannot open details, so a warning is shown
					// instead.
					if (invoiceNo == string.Empty) {
						DialogService.WarnToast ("Alert", "Please select valid invoice", 2000);
						return;
					}

					List<Invoice> invMList = new List<Invoice> ();
					// Cache lookup uses a substring match on billingDoc, so any stored document
					// containing the invoice number counts.
					var invMId = viewReportOrder.conn.Table<Invoice> ().Where (invData => invData.billingDoc.Contains (invoiceNo));
					if (invMId.Count () == 0) {
						DialogService.ShowLoading (Strings.INVOICE_FETCH);
						List<Invoice> inv = await FenviLix.Services.OCCServices.getInvoice (invoiceNo, invoDate);
						if (inv == null) {
							DialogService.HideLoading ();
							DialogService.Toast (Strings.INVOICE_ERROR_MSG, 3000);
							return;
						}
						DialogService.HideLoading ();
						foreach (Invoice iteminv in inv) {
							// Only fetched invoices whose billingDoc contains the number are kept
							// and cached; a reply without matches opens the page with an empty
							// list.
							if (iteminv.billingDoc.Contains (invoiceNo)) {
								invMList.Add (iteminv);
								viewReportOrder.conn.Insert (iteminv);
							}
						}
					} else {
						foreach (Invoice iteminv in invMId) {
							invMList.Add (iteminv);
						}
					}

					// The details page is pushed modally from the parent's parent view, with the
					// invoice number as title and the invoice date passed in two argument
					// positions.
					await Parent.ParentView.Navigation.PushModalAsync(new NavigationPage(new InvoiceDetailPage(invMList, invoDate, gstInvoice, invoDate)) { Title = invoiceNo, BarTextColor = Colors.orange });	
				} 
				catch
				{
					// Any failure in the handler, including a tapped item that is not an OrderH,
					// hides the loading dialog and shows a generic alert.
					DialogService.HideLoading ();
					DialogService.Toast (Strings.ALERT_EXCEPTION,2000);
				}
			};

			btnGo.Clicked += FilterResult;
		}

        private void FilterResult(object sender, EventArgs e)
        {
            DateChangeEvent(pkrDateFrom.Date, pkrDateTo.Date);
        }

        /// <summary>
        /// Checks run in order: a future date, then an end before the start, then the span; a range
        /// from day 1 to day 8 spans 7 days and is fetched, while day 1 to day 9 spans 8 days and
        /// is rejected.
        /// </summary>
        private void DateChangeEvent(DateTime frmDate, DateTime toDate)
        {
            if (toDate > DateTime.Now.Date || frmDate > DateTime.Now.Date)
            {
                DialogService.WarnToast("Warning", "Date cannot be greater than today!", 3000);
            }
            else if (toDate < frmDate)
            {
                DialogService.WarnToast("Warning", Strings.FRM_TO_DATE_ERROR, 3000);
            }
            else if ((toDate - frmDate).TotalDays <= 7)
            {
                if (ConnectivityService.IsConnected)
                {

                    // The dates are saved only when valid and online, because fetchOrderData reads
                    // them from Preferences rather than from the pickers.
                    Preferences._orderDateFrom = frmDate;
                    Preferences._orderDateTo = toDate;
                    fetchOrderData();
                }
                else
                {
                    MainStack.Children.Add(new NoInternet());
                }
            }
            else
            {
                DialogService.WarnToast("Warning", Strings.DAYS_DIFF_ERROR, 3000);
            }
        }
    }
}
