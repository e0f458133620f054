/*
 * Opens each My Reports screen from the app's drawer menu against the seeded server and checks the
 * items bound to its list and the texts of its labels. Open shows the drawer, goes back to the
 * main menu when a sub-menu shows, selects My Reports and then the report, and returns the page
 * Device reports as visible. Date-range reports first wait for the load they start on opening,
 * then get both DatePickers set and GO pressed through Go. Expected dates are computed from Today,
 * read once for the class, so every date in a run refers to the same day. Lists are read through
 * their ItemsSource, and the views of single rows through TemplatedItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using FenviLix.Models;
using FenviLix.Views.Reports.Pending_Orders;
using Xamarin.Forms;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>My Reports (jobs J8-J13), each opened from frmMain's menu against the seeded server.</summary>
    [Collection("device")]
    public class ReportsTests
    {
        /// <summary>
        /// Shared fixture from the "device" collection.
        /// </summary>
        readonly Device device;
        public ReportsTests(Device device) { this.device = device; }

        /// <summary>
        /// Fixed once per class run; the seeded dates and the expected values are both counted from
        /// it.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        /// <summary>Opens the drawer, goes back to the main menu if a sub-menu shows, taps My Reports, then the item.</summary>
        internal static Page Open(frmMain main, string item)
        {
            // Shows the drawer so that its master page is the current menu.
            ActivityHost.Run(() => main.IsPresented = true);
            // A sub-menu from an earlier test is left by tapping its header, which brings back the
            // main menu.
            if (main.Master is SubMasterPage open) Device.Tap(open.lytHeader);
            ActivityHost.Run(() =>
            {
                var home = (MasterPage)main.Master;
                // Selecting My Reports swaps the drawer's master to a SubMasterPage, whose
                // lstSubMenu is then used in the same UI-thread block.
                home.Menu.SelectedItem = ((MenuCategoryData)home.Menu.ItemsSource).First(c => c.Title == "My Reports");
                var sub = ((SubMasterPage)main.Master).lstSubMenu;
                sub.SelectedItem = ((List<SubMenuItem>)sub.ItemsSource).First(s => s.Title == item);
            });
            // The page shown after the selection, whatever type it turns out to be.
            return Device.Visible;
        }

        static Page OpenAs(Device device, string user, string password, string item) => Open(Session.SignIn(device, user, password), item);

        /// <summary>
        /// A null ItemsSource gives an empty list, and items of other types are skipped.
        /// </summary>
        static List<T> Items<T>(ListView list) => ActivityHost.Run(() => (list.ItemsSource as IEnumerable)?.OfType<T>().ToList() ?? new List<T>());

        /// <summary>
        /// The match is run on every poll of WaitFor, reading ItemsSource off the UI thread.
        /// </summary>
        static bool Shows<T>(ListView list, Func<List<T>, bool> match) => Device.WaitFor(() => match((list.ItemsSource as IEnumerable)?.OfType<T>().ToList() ?? new List<T>()));

        /// <summary>
        /// Label texts in tree order with empty ones dropped, so a value is found at the index
        /// right after its title.
        /// </summary>
        static List<string> Texts(Element root) => ActivityHost.Run(() => Device.All(root).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList());

        /// <summary>
        /// The view of the cell for item i, taken from the list's TemplatedItems.
        /// </summary>
        static View RowView(ListView list, int i) => ActivityHost.Run(() => ((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[i]).View);

        /// <summary>
        /// Acts as a user tap on row i, running the list's own tap handling.
        /// </summary>
        static void TapRow(ListView list, int i) => ActivityHost.Run(() => list.NotifyRowTapped(i, null));

        /// <summary>Waits for the load the page starts on opening, as the user does before picking dates.</summary>
        static ListView Loaded(Page page)
        {
            var list = Device.Find<ListView>(page);
            // The page counts as loaded once its list is bound and the loading indicator is no
            // longer shown.
            Assert.True(Device.WaitFor(() => list.ItemsSource != null && !Acr.UserDialogs.UserDialogs.Instance.IsLoading));
            return list;
        }

        static void Back(Page page) => Device.Tap(Device.Find<PageToolbar>(page).imgBack);

        static void Set<T>(T view, Action<T> change) where T : Element => ActivityHost.Run(() => change(view));

        /// <summary>Picks the dates and taps GO.</summary>
        static void Go(Page page, DateTime from, DateTime to)
        {
            // In tree order the first DatePicker is the From date and the second the To date.
            var pickers = ActivityHost.Run(() => Device.All(page).OfType<DatePicker>().ToList());
            Set(pickers[0], p => p.Date = from);
            Set(pickers[1], p => p.Date = to);
            TapGo(page);
        }

        static void TapGo(Page page)
        {
            var go = Device.Find<Button>(page, b => b.Text == "GO");
            // SendClicked raises Clicked in the same way a tap on GO does.
            ActivityHost.Run(() => ((IButtonController)go).SendClicked());
        }

        [Fact]
        public void OrderReportShowsOrdersThenOrderAndInvoiceDetails()
        {
            var page = OpenAs(device, "123456", "pass@123", "ORDER");
            Assert.IsType<OrderPage>(page);
            var list = Loaded(page);
            // Days 14 to 8 back hold no order in the seed, days 6 to 4 back hold one, and the last
            // three days hold three.
            Go(page, Today.AddDays(-14), Today.AddDays(-8));
            Assert.True(Device.WaitFor(() => Device.Label(page, "No record found!") != null));
            Go(page, Today.AddDays(-6), Today.AddDays(-4));
            Assert.True(Shows<OrderH>(list, l => l.Select(o => o.OrderNo).SequenceEqual(new[] { "0012345672" })));
            Go(page, Today.AddDays(-2), Today);
            Assert.True(Shows<OrderH>(list, l => l.Select(o => o.OrderNo).OrderBy(x => x).SequenceEqual(new[] { "0012345671", "0012345675", "0012345680" })));
            var orders = Items<OrderH>(list);
            // Order 0012345671 has an invoice; order 0012345680 has none.
            int invoiced = orders.FindIndex(o => o.OrderNo == "0012345671"), open = orders.FindIndex(o => o.OrderNo == "0012345680");
            Assert.Equal(new[] { "Order Number : 0012345671", "Inv. Number : MH/INV/0001", "Order Type : 10", $"Order Date : {Today.AddDays(-1):dd/MM/yyyy}",
                "Order Qty : 20", "Inv. Qty : 14" }, Texts(RowView(list, invoiced)));

            // The link in the row of the order without an invoice opens its order detail.
            Device.Tap(Device.Find<LinkLabel>(RowView(list, open)));
            var detail = Device.WaitForPage<OrderDetailPage>();
            Assert.Contains("Order #0012345680", Texts(detail));
            Assert.Equal(2, Items<OrderItemDetail>(Device.Find<ListView>(detail)).Count);
            Back(detail);

            int t = Device.ToastCount;
            // Tapping the row of an order without an invoice only toasts; the invoiced row opens
            // the invoice detail.
            TapRow(list, open);
            Assert.True(Device.Toasted(t, "Please select valid invoice"));
            TapRow(list, invoiced);
            var invoice = Device.WaitForPage<InvoiceDetailPage>();
            var texts = Texts(invoice);
            Assert.Contains("Invoice #MH/INV/0001", texts);
            Assert.Contains("9101000001", texts);
            Assert.Contains("0012345671", texts);
            // invQty is converted to double and sorted descending so the check does not depend on
            // server order.
            Assert.Equal(new[] { 8.0, 6.0 }, Items<Invoice>(Device.Find<ListView>(invoice)).Select(i => Convert.ToDouble(i.invQty)).OrderByDescending(q => q));
            Back(invoice);
        }

        [Fact]
        public void PendingOrdersListOpenLinesOfTheDates()
        {
            var page = OpenAs(device, "123456", "pass@123", "PENDING ORDERS");
            Assert.IsType<PendingOrderPage>(page);
            var list = Loaded(page);
            Go(page, Today.AddDays(-2), Today);
            Assert.True(Shows<PendingResult>(list, l => l.Select(r => r.Vbeln).OrderBy(v => v).SequenceEqual(new[] { "0012345671", "0012345675" })));
            var rows = Items<PendingResult>(list).OrderBy(p => p.Vbeln).ToList();
            Assert.Equal(new[] { "0012345671", "0012345675" }, rows.Select(r => r.Vbeln));
            Assert.Equal(new[] { "6", "4" }, rows.Select(r => r.Kwmeng));
            Assert.Equal(new[] { Today.AddDays(-1), Today }, rows.Select(r => r.ZposDate));
            // The first label of a pending row holds the product description with its pack.
            Assert.Contains("INT EMULSION MINT GREEN 1L", Texts(RowView(list, Items<PendingResult>(list).FindIndex(r => r.Vbeln == "0012345671"))).First());
            Go(page, Today.AddDays(-7), Today.AddDays(-3));
            // Three to seven days back holds no open lines.
            Assert.True(Shows<PendingResult>(list, l => l.Count == 0));
            // Opening the report again builds a new page, yet it shows the dates picked last.
            var again = Open(Session.Main, "PENDING ORDERS");
            Assert.NotSame(page, again);
            Assert.Equal(new[] { Today.AddDays(-7), Today.AddDays(-3) }, ActivityHost.Run(() => Device.All(again).OfType<DatePicker>().Select(p => p.Date.Date).ToList()));
        }

        [Fact]
        public void SalesReportTotalsFollowChannelMonthAndSwitches()
        {
            var page = OpenAs(device, "123456", "pass@123", "SALES REPORT");
            Assert.IsType<SalesReportPage>(page);
            var list = Device.Find<SalesReportListView>(page);
            var pickers = ActivityHost.Run(() => Device.All(page).OfType<Picker>().ToList());
            // Channel and month pickers are told apart by their items: "All" in the one, the
            // current month's name in the other.
            Picker channel = pickers.First(p => p.Items.Contains("All")), month = pickers.First(p => p.Items.Contains(Today.ToString("MMMM")));
            // Finds the label after the given title, e.g. "MTD LY :" followed by "200".
            Func<string, string> value = title => { var all = Texts(page); return all[all.IndexOf(title) + 1]; };
            Assert.True(Device.WaitFor(() => value("MTD LY :") == "200"));
            // Growth is (TY - LY) / LY in percent with two decimals: (222 - 200) / 200 gives
            // 11.00, and (1800 - 1540) / 1540 gives 16.88.
            Assert.Equal(new[] { "222", "11.00", "1540", "1800", "16.88" }, new[] { "MTD TY :", "MTD Growth (%) :", "YTD LY :", "YTD TY :", "YTD Growth (%) :" }.Select(value));

            // Channel position 2 raises both the totals and the list, which then has three items.
            Set(channel, p => p.SelectedIndex = 2);
            Assert.True(Device.WaitFor(() => value("MTD LY :") == "240"));
            Assert.Equal(new[] { "286", "1840", "2220" }, new[] { "MTD TY :", "YTD LY :", "YTD TY :" }.Select(value));
            Assert.Equal(3, Items<SalesReport>(list).Count);

            Set(month, p => p.SelectedIndex = 1);
            Assert.True(Device.WaitFor(() => value("MTD LY :") == "216"));
            // Turning the last switch off changes the figures from 216 to 251000.
            Set(ActivityHost.Run(() => Device.All(page).OfType<Switch>().Last()), s => s.IsToggled = false);
            Assert.True(Device.WaitFor(() => value("MTD LY :") == "251000"));
            Assert.Equal("306000", value("MTD TY :"));

            // The search keeps only the items whose description matches "int".
            Set(Device.Find<SearchBar>(page), s => s.Text = "int");
            Assert.Equal(new[] { "INT EMULSION" }, Items<SalesReport>(list).Select(s => s.Description));

            Set(month, p => p.SelectedIndex = 0);
            Assert.True(Device.WaitFor(() => value("MTD TY :") == "344000"));
            // The picker listing "0000123457" selects another code; its totals differ from the
            // first one's.
            Set(pickers.First(p => p.Items.Contains("0000123457")), p => p.SelectedIndex = 1);
            Assert.True(Device.WaitFor(() => value("MTD TY :") == "32000"));
            Set(month, p => p.SelectedIndex = 1);
            Assert.True(Device.WaitFor(() => Device.Label(page, "No data found!") != null));
            // The totals come back with the next month that has data.
            Set(month, p => p.SelectedIndex = 0);
            Assert.True(Device.WaitFor(() => value("MTD TY :") == "32000"));
        }

        [Fact]
        public void AccountStatementSumsTheLedgerAndOpensDocuments()
        {
            var page = OpenAs(device, "123456", "pass@123", "ACCOUNT STATEMENT");
            Assert.IsType<AccountStatementPage>(page);
            var list = Loaded(page);
            Go(page, Today.AddDays(-2), Today);
            Assert.True(Shows<Account1>(list, l => l.Count == 5));
            // Labels reading ".." are replaced once the balances arrive, so the texts are read
            // only after that.
            Assert.True(Device.WaitFor(() => !Texts(page).Contains("..")));
            var texts = Texts(page);
            // Reads the "Rs. " amount that follows a title as a number.
            Func<string, double> rs = title => double.Parse(texts[texts.FindIndex(x => x.StartsWith(title)) + 1].Replace("Rs. ", ""));
            // Opening plus debit minus credit must equal closing within 1; e.g. 31456 + 52215 -
            // 25428 = 58243.
            Assert.InRange(rs("Opening Balance") + rs("Total Debit") - rs("Total Credit") - rs("Closing Balance"), -1, 1);
            var sums = Items<Account1>(list).ToDictionary(a => a.Doc_Desc, a => a.Count);
            // The Overall item's count is the sum of the four kinds of document.
            Assert.Equal(sums["Invoice Details"] + sums["Credit Documents"] + sums["Debit Documents"] + sums["Collection"], sums["Overall"]);
            Assert.Equal(20000, sums["Collection"]);

            TapRow(list, 0);
            var detail = Device.WaitForPage<AccountDetailPage>();
            var docs = Items<Account>(Device.Find<ListView>(detail));
            Assert.Contains("9101000001", docs.Select(d => d.DOC_NO));
            // The rounded amounts of the invoice documents add up to the Invoice Details count.
            Assert.Equal(sums["Invoice Details"], docs.Sum(d => (int)Math.Round(d.Amount)));
            Back(detail);

            int t = Device.ToastCount;
            TapRow(list, 2);
            // The third item has no documents, so tapping it only toasts.
            Assert.True(Device.Toasted(t, "No Item found!"));
            TapRow(list, 4);
            var overall = Device.WaitForPage<OverallDetailPage>();
            // The Overall detail groups documents by date; they are flattened to look for one
            // document number.
            Assert.Contains("1400000101", Items<Grouping<DateTime, Account>>(Device.Find<ListView>(overall)).SelectMany(g => g).Select(a => a.DOC_NO));
            Back(overall);

            // The balances follow a newly picked range too, as the seed gives them for it.
            Go(page, Today.AddDays(-8), Today.AddDays(-2));
            string[] balances() { var shown = Texts(page); return new[] { "Opening Balance", "Total Debit", "Total Credit", "Closing Balance" }.Select(b => shown[shown.FindIndex(x => x.StartsWith(b)) + 1]).ToArray(); }
            Assert.True(Device.WaitFor(() => balances().SequenceEqual(new[] { "Rs. 31456", "Rs. 52215", "Rs. 25428", "Rs. 58243" })));
        }

        [Fact]
        public void SchemesListTheMonthsCreditNotesAndTheirDetail()
        {
            var page = OpenAs(device, "123456", "pass@123", "SCHEMES");
            Assert.IsType<SchemesPage>(page);
            var list = Device.Find<ListView>(page);
            var pickers = ActivityHost.Run(() => Device.All(page).OfType<Picker>().ToList());
            Assert.True(Device.WaitFor(() => !Device.All(page).OfType<CustomProgressBar>().Any()));
            // It opens on the current month.
            Assert.Equal(Today.Month - 1, ActivityHost.Run(() => pickers[1].SelectedIndex));
            Assert.True(Shows<Schemes>(list, l => l.Count == 1));
            void Pick(DateTime m)
            {
                // Year position 0 is the current year and each earlier year adds 1; month position
                // is the month number minus 1.
                Set(pickers[0], p => p.SelectedIndex = Today.Year - m.Year);
                Set(pickers[1], p => p.SelectedIndex = m.Month - 1);
                TapGo(page);
            }
            var month = Today.AddMonths(-1);
            // Scheme ids carry the month as its three-letter invariant name in capitals followed
            // by the four-digit year.
            string mon = month.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant() + month.Year;
            Pick(month);
            Assert.True(Shows<Schemes>(list, l => l.Count == 2));
            Assert.Equal(new[] { $"QPS {mon} 01", $"TOD {mon} 02" }, Items<Schemes>(list).Select(s => s.SCHEME_ID).OrderBy(x => x));
            // The label shows the total credit-note amount of the schemes listed, 4400 for last
            // month and 2500 for this one.
            Assert.NotNull(Device.Label(page, "Total CN Amount : 4400"));
            Pick(Today);
            Assert.True(Shows<Schemes>(list, l => l.Count == 1));
            Assert.NotNull(Device.Label(page, "Total CN Amount : 2500"));

            TapRow(list, 0);
            var detail = Device.WaitForPage<SchemeDetailsPage>();
            var rows = Items<SchemeDetail>(Device.Find<ListView>(detail));
            Assert.Equal(new[] { ("M1", "3000", "500") }, rows.Select(r => (r.SCHEME_TERM, r.EARNED, r.CONDONE)));
            Back(detail);
            // Three months back holds no schemes in the seed.
            Pick(Today.AddMonths(-3));
            Assert.True(Device.WaitFor(() => Device.Label(page, "No data found!") != null));
        }

        [Fact]
        public void InBillSchemesAreThoseOfTheDealersOffice()
        {
            var page = OpenAs(device, "234567", "demo@123", "IN-BILL SCHEMES");
            Assert.IsType<InBillSchemePage>(page);
            var list = Device.Find<ListView>(page);
            Assert.True(Shows<InBillSchemes>(list, l => l.Count == 1));
            // The row texts are description, start date 5 days back, end date 25 days ahead, then
            // the two offer figures.
            Assert.Equal(new[] { "Rs 120 off per 40 L", Today.AddDays(-5).ToString("dd/MM/yyyy"), Today.AddDays(25).ToString("dd/MM/yyyy"), "40", "120" }, Texts(RowView(list, 0)));

            // The second dealer sees only its own office's scheme.
            page = OpenAs(device, "123456", "pass@123", "IN-BILL SCHEMES");
            list = Device.Find<ListView>(page);
            Assert.True(Shows<InBillSchemes>(list, l => l.Count == 1));
            Assert.Equal("Rs 50 off per 20 L", Items<InBillSchemes>(list)[0].SCHEME_DESCRIPTION);
        }

        /// <summary>The pickers' MaximumDate (now) keeps a future date out, so the "greater than today" message cannot show.</summary>
        [Fact]
        public void DateRangesInTheFutureReversedOrOverAWeekAreRefused()
        {
            var main = Session.SignIn(device, "123456", "pass@123");
            // The same checks run on the three reports that have a date range.
            foreach (var item in new[] { "ORDER", "PENDING ORDERS", "ACCOUNT STATEMENT" })
            {
                var page = Open(main, item);
                var to = ActivityHost.Run(() => Device.All(page).OfType<DatePicker>().Last());
                // A To date of tomorrow is clamped to today.
                Set(to, p => p.Date = Today.AddDays(1));
                Assert.Equal(Today, to.Date);
                // A reversed range and a span of eight days each must produce their own error
                // toast.
                foreach (var (from, until, message) in new[] { (Today, Today.AddDays(-1), Strings.FRM_TO_DATE_ERROR), (Today.AddDays(-8), Today, Strings.DAYS_DIFF_ERROR) })
                {
                    int t = Device.ToastCount;
                    Go(page, from, until);
                    // The report's name is part of the failure message, so a failure shows which
                    // report refused nothing.
                    Assert.True(Device.Toasted(t, message), item + ": " + message);
                }
            }
        }
    }
}
