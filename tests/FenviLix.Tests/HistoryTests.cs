/*
 * Drives the transaction-history and complaint report pages through frmMain's menu as a signed-in
 * dealer, and checks their lists, detail pages and date-range rules. Open selects a category and
 * then an item on the master menus, and returns the report page once it has loaded. Go sets the
 * From and To pickers and clicks GO. Rows reads each list row as its label texts joined by " | ".
 * TapRow, Details and Back step into a detail page, read its name/value pairs and return. Every UI
 * read or action goes through ActivityHost.Run, and any step that starts a load waits in Loaded
 * before rows are read. Expected dates come from Day, relative to the day of the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>My Transaction History and My Complaints, opened from frmMain's menu against the seeded server.</summary>
    [Collection("device")]
    public class HistoryTests
    {
        /// <summary>
        /// Injected by xunit through the "device" collection, so every class in that collection
        /// shares one instance and their tests do not run in parallel.
        /// </summary>
        readonly Device device;
        public HistoryTests(Device device) { this.device = device; }

        /// <summary>
        /// Formats today plus offset days as dd/MM/yyyy, the form the pages print: Day(0) is today
        /// and Day(-6) is six days earlier.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("dd/MM/yyyy");

        /// <summary>Opens category ▸ item from frmMain's menu and waits until the page has loaded.</summary>
        static BaseReportPage Open(frmMain main, string category, string item)
        {
            // When an earlier Open left the SubMasterPage as master, its header is tapped first,
            // so the next step can read the master as the category MasterPage.
            if (ActivityHost.Run(() => main.Master) is SubMasterPage open) Device.Tap(open.lytHeader);
            ActivityHost.Run(() =>
            {
                // Presenting the master first keeps the selection the same as a user's. Selecting
                // a category swaps Master to the SubMasterPage, which is read straight after in
                // the same main-thread run. First throws if no title matches, which fails the
                // test.
                main.IsPresented = true;
                var menu = ((MasterPage)main.Master).Menu;
                menu.SelectedItem = ((MenuCategoryData)menu.ItemsSource).First(c => c.Title == category);
                var sub = ((SubMasterPage)main.Master).lstSubMenu;
                sub.SelectedItem = ((List<SubMenuItem>)sub.ItemsSource).First(s => s.Title == item);
            });
            // The visible page must be the Detail navigation stack's current page, which proves
            // the menu selection navigated there and did not open a modal.
            var page = (BaseReportPage)Device.Visible;
            Assert.Same(page, ActivityHost.Run(() => ((NavigationPage)main.Detail).CurrentPage));
            Loaded(page);
            return page;
        }

        /// <summary>
        /// Ready means Loading is false and pb has been detached from its parent. If WaitFor gives
        /// up, the test fails with "still loading".
        /// </summary>
        static void Loaded(BaseReportPage page) => Assert.True(Device.WaitFor(() => !page.Loading && page.pb.Parent == null), "still loading");

        /// <summary>Picks the dates (From, To) and taps GO.</summary>
        static void Go(Page page, DateTime from, DateTime to)
        {
            ActivityHost.Run(() =>
            {
                // Relies on the traversal order of Device.All: the first DatePicker found is From
                // and the second is To.
                var pickers = Device.All(page).OfType<DatePicker>().ToList();
                pickers[0].Date = from;
                pickers[1].Date = to;
                ((IButtonController)Device.Find<Button>(page, b => b.Text == "GO")).SendClicked();
            });
            // Only report pages are waited on. Any other page returns as soon as GO is clicked.
            if (page is BaseReportPage p) Loaded(p);
        }

        /// <summary>
        /// A row like "Scheme | 3 | 6900" is its three labels in view order: reason, count and
        /// total.
        /// </summary>
        static string Texts(View view) => string.Join(" | ", Device.All(view).OfType<Label>().Select(l => l.Text));

        /// <summary>The rows of the page's list as the user reads them (label texts joined by " | ").</summary>
        static List<string> Rows(Page page) => ActivityHost.Run(() =>
        {
            var list = Device.All(page).OfType<ListView>().First();
            // A null ItemsSource counts as zero rows. Each cell is reached by index through
            // TemplatedItems, so a row is read even if it is not yet on screen.
            int n = list.ItemsSource?.Cast<object>().Count() ?? 0;
            return Enumerable.Range(0, n).Select(i => Texts(((ViewCell)list.TemplatedItems[i]).View)).ToList();
        });

        /// <summary>Taps the list row whose text holds the given text and returns the page it opens.</summary>
        static T TapRow<T>(Page page, string text) where T : Page
        {
            // The first row containing the text wins, so the text must match only the intended
            // row, such as "MH/CN/0201" rather than a bare date.
            int i = Rows(page).FindIndex(r => r.Contains(text));
            Assert.True(i >= 0, text + " not listed");
            // Raises the list's row tap at that index, as a finger tap would, and the page waits
            // for the resulting page of type T.
            ActivityHost.Run(() => Device.All(page).OfType<ListView>().First().NotifyRowTapped(i, null));
            return Device.WaitForPage<T>();
        }

        /// <summary>The name/value pairs a detail page shows.</summary>
        static Dictionary<string, string> Details(Page page) => ActivityHost.Run(() => Device.All(page).OfType<NameValue>()
            .Select(nv => Device.All(nv).OfType<Label>().ToList()).ToDictionary(l => l[0].Text, l => l[1].Text));

        /// <summary>
        /// Taps the page's back.png image and blocks until a page of type T is visible again, so
        /// the next read sees the parent page.
        /// </summary>
        static void Back<T>(Page page) where T : Page
        {
            Device.Tap(Session.ImageOf(page, "back.png"));
            Device.WaitForPage<T>();
        }

        /// <summary>
        /// The no-data label counts as shown while it is attached to a parent.
        /// </summary>
        static bool NoData(Page page) => ActivityHost.Run(() => ((BaseReportPage)page).lblNoData.Parent != null);

        [Fact]
        public void CreditNotesByReasonThenNoteThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Transaction History", "CREDIT NOTES");
            Assert.IsType<CreditNotesPage>(page);
            // One row per reason gives reason, note count and total value, and "All" sums them:
            // counts 1+1+3=5 and values 1500+900+6900=9300.
            Assert.Equal(new[] { "Price Difference | 1 | 1500", "Rate Difference | 1 | 900", "Scheme | 3 | 6900", "All | 5 | 9300" }, Rows(page));

            var items = TapRow<CreditNoteItemsPage>(page, "Price Difference");
            Assert.Equal(new[] { $"MH/CN/0201 | {Day(-6)} | 1500" }, Rows(items));
            var detail = Details(TapRow<CreditNoteDetail>(items, "MH/CN/0201"));
            Assert.Equal(new Dictionary<string, string> { ["CN Date"] = Day(-6), ["CN No."] = "7000000201", ["Payment Term"] = "Z030", ["Reference No."] = "9102000002",
                ["Reference Date"] = Day(-5), ["Tax"] = "270.00", ["Value"] = "1500", ["Reason"] = "Price Difference" }, detail);
            Back<CreditNoteItemsPage>(Device.Visible);
            Back<CreditNotesPage>(Device.Visible);

            // "All" opens all five notes, so a note of any reason, here the Rate Difference one,
            // is reachable from it.
            items = TapRow<CreditNoteItemsPage>(page, "All");
            Assert.Equal(5, Rows(items).Count);
            detail = Details(TapRow<CreditNoteDetail>(items, "MH/CN/0202"));
            Assert.Equal(("7000000202", Day(-12), Day(-30), "Rate Difference"), (detail["CN No."], detail["CN Date"], detail["Reference Date"], detail["Reason"]));
            Back<CreditNoteItemsPage>(Device.Visible);
            Back<CreditNotesPage>(Device.Visible);

            // No note falls in this range, so the page shows its no-data label and the list goes
            // empty.
            Go(page, DateTime.Today.AddDays(-31), DateTime.Today.AddDays(-20));
            Assert.True(NoData(page));
            Assert.Empty(Rows(page));
        }

        [Fact]
        public void DebitNotesByReasonThenNoteThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Transaction History", "DEBIT NOTES");
            Assert.IsType<DebitNotesPage>(page);
            // The "All" row adds the two reasons: 1 + 1 = 2 notes and 850 + 500 = 1350.
            Assert.Equal(new[] { "Interest | 1 | 850", "Cheque Bounce | 1 | 500", "All | 2 | 1350" }, Rows(page));

            var items = TapRow<DebitNoteItemsPage>(page, "Interest");
            Assert.Equal(new[] { $"MH/DN/0301 | {Day(-8)} | 850" }, Rows(items));
            var detail = Details(TapRow<DebitNoteDetail>(items, "MH/DN/0301"));
            // Amount is Value plus Tax: 850 + 153.00 = 1003.00.
            Assert.Equal(new Dictionary<string, string> { ["DN Date"] = Day(-8), ["DN No."] = "7100000301", ["Payment Term"] = "Z030", ["Reference No."] = "9103000003",
                ["Adjustment Type"] = "Debit Note", ["Reference Date"] = Day(-30), ["Reason"] = "Interest", ["Value"] = "850", ["Tax"] = "153.00", ["Amount"] = "1003.00" }, detail);
            Back<DebitNoteItemsPage>(Device.Visible);
            Back<DebitNotesPage>(Device.Visible);

            // A note with no reference date falls under Values.VALIDATION_DATE and shows today's date.
            items = TapRow<DebitNoteItemsPage>(page, "Cheque Bounce");
            detail = Details(TapRow<DebitNoteDetail>(items, "MH/DN/0302"));
            Assert.Equal(("7100000302", Day(-20), Day(0), "590.00"), (detail["DN No."], detail["DN Date"], detail["Reference Date"], detail["Amount"]));
            Back<DebitNoteItemsPage>(Device.Visible);
            Back<DebitNotesPage>(Device.Visible);

            // Only the Interest note (Day(-8)) is in range, while the Cheque Bounce note
            // (Day(-20)) is not. With a single reason left, no "All" row is expected.
            Go(page, DateTime.Today.AddDays(-10), DateTime.Today);
            Assert.Equal(new[] { "Interest | 1 | 850" }, Rows(page));
        }

        [Fact]
        public void MaterialReturnsThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Transaction History", "MATERIAL RETURN");
            Assert.IsType<MaterialReturnPage>(page);
            // Material rows read: document number, date, return number, item count and value.
            Assert.Equal(new[] { $"7200000401 | {Day(-4)} | MH/RT/0401 | 1 | 3100", $"7200000402 | {Day(-25)} | MH/RT/0402 | 1 | 4800" }, Rows(page));

            // The row is found by its document number, which is also the detail's Credit Note No.
            var detail = Details(TapRow<MaterialDetailPage>(page, "7200000402"));
            Assert.Equal(new Dictionary<string, string> { ["Credit Note Date"] = Day(-25), ["Credit Note No."] = "7200000402", ["Payment Term"] = "Z030",
                ["Invoice No."] = "9103000003", ["Invoice Date"] = Day(-30), ["Tax"] = "864.00", ["Value"] = "4800", ["Document Type"] = "Material Return",
                ["Reason"] = "Wrong Shade" }, detail);
            Back<MaterialReturnPage>(Device.Visible);
            Assert.Equal("Damaged Goods", Details(TapRow<MaterialDetailPage>(page, "7200000401"))["Reason"]);
            Back<MaterialReturnPage>(Device.Visible);

            // No date checks here: a range with no returns just says so.
            Go(page, DateTime.Today.AddDays(-60), DateTime.Today.AddDays(-40));
            Assert.True(NoData(page));
            Assert.Empty(Rows(page));
        }

        [Fact]
        public void ProductComplaintsThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Complaints", "Product Complaints");
            Assert.IsType<ProductComplaintsPage>(page);
            // Complaint pages are given a range with Go before their rows are read. Each row has
            // labelled Complaint No., Date and Status parts.
            Go(page, DateTime.Today.AddDays(-20), DateTime.Today);
            Assert.Equal(new[] { $"Complaint No. : 8100000201 | Date : {Day(-2)} | Status : In Process", $"Complaint No. : 8100000202 | Date : {Day(-9)} | Status : Closed" }, Rows(page));

            // The Status Date is checked in dd.MM.yyyy form, unlike every other date here.
            var detail = Details(TapRow<ProductDetailPage>(page, "8100000202"));
            Assert.Equal(new Dictionary<string, string> { ["Complaint No."] = "8100000202", ["Date"] = Day(-9), ["Description"] = "Lumps in the tin", ["Status"] = "Closed",
                ["Status Date"] = DateTime.Today.AddDays(-6).ToString("dd.MM.yyyy"), ["Faulty Product"] = "ENAMEL GLOSS SUNSET ORANGE 1L", ["CN Amount"] = "1500.00" }, detail);
            Back<ProductComplaintsPage>(Device.Visible);
            Assert.Equal("Peeling within three months", Details(TapRow<ProductDetailPage>(page, "8100000201"))["Description"]);
            Back<ProductComplaintsPage>(Device.Visible);
        }

        [Fact]
        public void ColourComplaintsThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Complaints", "Colour World Complaints");
            Assert.IsType<ColorComplaintsPage>(page);
            Go(page, DateTime.Today.AddDays(-20), DateTime.Today);
            var rows = Rows(page);
            Assert.Equal(2, rows.Count);
            // Only the number and status of the first row are pinned. Its date is checked below
            // through the detail page as Day(-1).
            Assert.StartsWith("Complaint No. : 8000000101 | Date : ", rows[0]);
            Assert.EndsWith(" | Status : Open", rows[0]);
            Assert.EndsWith(" | Status : Closed", rows[1]);

            var shown = TapRow<ColorComplaintDetailPage>(page, "8000000102");
            // The detail page is expected to use Values.BG_IMG as its background image.
            Assert.Equal(Values.BG_IMG, ActivityHost.Run(() => shown.BackgroundImage));
            Assert.Equal(new Dictionary<string, string> { ["Complaint No."] = "8000000102", ["Date"] = Day(-14), ["Status"] = "Closed",
                ["Description"] = "Colour fading on exterior wall", ["Actual Closure"] = Day(-6) }, Details(shown));
            Back<ColorComplaintsPage>(Device.Visible);
            Assert.Equal(Day(-1), Details(TapRow<ColorComplaintDetailPage>(page, "8000000101"))["Date"]);
            Back<ColorComplaintsPage>(Device.Visible);
        }

        [Fact]
        public void DhcIssuesThenDetail()
        {
            var page = Open(Session.SignIn(device, "123456", "pass@123"), "My Complaints", "DHC Issues");
            Assert.IsType<DHCIssuesPage>(page);
            Go(page, DateTime.Today.AddDays(-5), DateTime.Today);
            Assert.Equal(new[] { $"Complaint No. : DHC0000101 | Date : {Day(-3)} | Status : Closed", $"Complaint No. : DHC0000102 | Date : {Day(-1)} | Status : Open" }, Rows(page));

            var detail = Details(TapRow<DHCIssueDetailPage>(page, "DHC0000101"));
            // Keys come from the Strings constants, so the test keeps matching the titles the page
            // itself uses.
            Assert.Equal(new Dictionary<string, string> { [Strings.COMPLAINT_NO_TITLE] = "DHC0000101", [Strings.DATE_TITLE] = Day(-3),
                [Strings.CATEGORY_TITLE] = "Machine", [Strings.SUB_CATEGORY_TITLE] = "Calibration", [Strings.COMPLAINT_STATUS_TITLE] = "Closed",
                [Strings.BM_CLOSURE_DATE_TITLE] = Day(-2), [Strings.ACT_CLOSURE_DATE_TITLE] = Day(-1) }, detail);
            Back<DHCIssuesPage>(Device.Visible);
            Assert.Equal("Shade cards", Details(TapRow<DHCIssueDetailPage>(page, "DHC0000102"))[Strings.SUB_CATEGORY_TITLE]);
            Back<DHCIssuesPage>(Device.Visible);
        }

        [Fact]
        public void DateChecksGiveTheAppsMessagesAndKeepTheList()
        {
            var main = Session.SignIn(device, "123456", "pass@123");
            // Material Return is left out of this list. Its test only checks an empty range.
            var pages = new[] { ("My Transaction History", "CREDIT NOTES"), ("My Transaction History", "DEBIT NOTES"),
                ("My Complaints", "Product Complaints"), ("My Complaints", "Colour World Complaints"), ("My Complaints", "DHC Issues") };
            foreach (var (category, item) in pages)
            {
                var page = Open(main, category, item);
                // A valid 31-day range (from -31 to today) loads rows first, so a rejected Go can
                // be shown to leave them unchanged.
                Go(page, DateTime.Today.AddDays(-31), DateTime.Today);
                var rows = Rows(page);
                Assert.NotEmpty(rows);
                // The From date is after the To date in the first case. The second spans 32 days
                // (from -32 to today), one more than the range above that passed.
                foreach (var (from, to, message) in new[] {
                    (DateTime.Today.AddDays(-1), DateTime.Today.AddDays(-3), Strings.FRM_TO_DATE_ERROR),
                    (DateTime.Today.AddDays(-32), DateTime.Today, Strings.DAYS_DIFF_ERROR1) })
                {
                    // Only toasts raised after this snapshot count, so an earlier toast with the
                    // same text cannot satisfy the check.
                    int since = Device.ToastCount;
                    Go(page, from, to);
                    Assert.True(Device.Toasted(since, message), $"{item}: no toast \"{message}\"");
                    // A rejected range must not clear or reload the list.
                    Assert.Equal(rows, Rows(page));
                }
            }
        }

        [Fact]
        public void GoWhileLoadingOnlySaysWait()
        {
            var main = Session.SignIn(device, "123456", "pass@123");
            foreach (var (category, item, message) in new[] {
                ("My Transaction History", "CREDIT NOTES", "Please wait, Loading in progress..."),
                ("My Transaction History", "DEBIT NOTES", "Please wait, Loading in progress..."),
                ("My Transaction History", "MATERIAL RETURN", "Please wait, Loading in progress..."),
                ("My Complaints", "Product Complaints", "Please wait, another task in progress..."),
                ("My Complaints", "Colour World Complaints", "Please wait, another task in progress..."),
                ("My Complaints", "DHC Issues", "Please wait, another task in progress...") })
            {
                var page = Open(main, category, item);
                // Loads rows once, so the page has data before the double click.
                Go(page, DateTime.Today.AddDays(-20), DateTime.Today);
                var go = (IButtonController)Device.Find<Button>(page, b => b.Text == "GO");
                int since = Device.ToastCount;
                // Both clicks run in one main-thread call, so the second lands while the first
                // load is still running. Transaction-history pages answer with "Loading in
                // progress" and complaint pages with "another task in progress".
                ActivityHost.Run(() => { go.SendClicked(); go.SendClicked(); });
                Assert.True(Device.Toasted(since, message), item);
                // The first click's load must still complete and fill the list.
                Loaded(page);
                Assert.NotEmpty(Rows(page));
            }
        }

        [Fact]
        public void PlainDealerSeesOnlyHisOwnHistory()
        {
            // Signs in as a second dealer to check that only that dealer's records are listed.
            var main = Session.SignIn(device, "234567", "demo@123");
            var page = Open(main, "My Transaction History", "CREDIT NOTES");
            // This dealer has one note per reason: 400 + 1200 = 1600 in the "All" row.
            Assert.Equal(new[] { "Price Difference | 1 | 400", "Scheme | 1 | 1200", "All | 2 | 1600" }, Rows(page));
            // Single also asserts the reason lists exactly one note.
            Assert.Equal($"GJ/CN/0501 | {Day(-3)} | 400", Rows(TapRow<CreditNoteItemsPage>(page, "Price Difference")).Single());
            Back<CreditNotesPage>(Device.Visible);

            // The debit notes page opens empty with its no-data label, without a Go.
            page = Open(main, "My Transaction History", "DEBIT NOTES");
            Assert.Empty(Rows(page));
            Assert.True(NoData(page));

            page = Open(main, "My Complaints", "DHC Issues");
            // The range from -10 to today covers the dealer's one issue, dated Day(-4).
            Go(page, DateTime.Today.AddDays(-10), DateTime.Today);
            Assert.Equal(new[] { $"Complaint No. : DHC0000301 | Date : {Day(-4)} | Status : Open" }, Rows(page));
        }
    }
}
