using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>Home (J6), the dashboard and its drill-downs (J7, J7a-c), alerts (J17) and the reports tab (J18), as dealer 123456.</summary>
    [Collection("device")]
    public class HomeTests
    {
        readonly Device device;
        public HomeTests(Device device) { this.device = device; }

        // The seed's figures for 0000123456: cheques of territory T101, RETMSG limit, and the unpaid invoices
        // 9102000002 (due -2 days, 14632), 9103000003 (due today, 16992), 9101000001 (due +5, 13404.80), 9105000005 (due +28, 36580),
        // less 1200 uncleared credit.
        static readonly Dictionary<string, string> Figures = new Dictionary<string, string>
        {
            ["Blank Cheques : "] = "2", ["Credit Limit : "] = "500000.00", ["Amount Due for next 7 days  : "] = "45029",
            ["Net Outstanding : "] = "80409", ["Overdue Amount : "] = "14632", ["Today's Amount Due : "] = "31624"
        };

        /// <summary>Signs in from the start and waits until the home's dashboard has finished loading.</summary>
        DetailPage Home()
        {
            Session.SignIn(device, "123456", "pass@123");
            var home = (DetailPage)Device.Visible;
            Settle(home);
            return home;
        }

        /// <summary>Waits until the active view on screen has finished loading (the views are rebuilt when the picker first takes the dealer).</summary>
        static void Settle(DetailPage home)
        {
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Device.WaitFor(() =>
                {
                    var view = Values.ActivePage == Values.Page.Alerts ? (View)DetailPage.Alerts : Values.ActivePage == Values.Page.Reports ? DetailPage.Reports : DetailPage.Dashboard;
                    return home.mainContainer.Children[4] == view && Device.Find<ActivityIndicator>(view) == null && Device.Find<ProgressBar>(view) == null
                        && (view != DetailPage.Dashboard || Device.Find<Label>(view, l => l.Text?.StartsWith("Last Updated On : ") == true) != null);
                }, 30000), "the view did not load");
                Thread.Sleep(300);
            }
        }

        static string Figure(string name) => ActivityHost.Run(() =>
            ((Layout<View>)Device.Label(DetailPage.Dashboard, name).Parent).Children.OfType<Label>().Last().Text);

        static void TapRow(Element root, string label) => Device.Tap((View)Device.Label(root, label).Parent);

        /// <summary>Taps views in one go on the main thread, before any reply from the server can be handled.</summary>
        static void TapAtOnce(params System.Func<View>[] views) => ActivityHost.Run(() =>
        {
            foreach (var view in views) { var v = view(); foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v); }
        });

        static Page Top => ActivityHost.Run(() => Platform.Current.ModalStack.LastOrDefault());

        /// <summary>The texts of each row as the list's cells show them (group headers included).</summary>
        static List<string> Rows(ListView list) => ActivityHost.Run(() =>
        {
            string Text(Cell c) => string.Join(" ", Device.All(((ViewCell)c).View).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrWhiteSpace(t)));
            var items = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            var rows = new List<string>();
            for (int i = 0; i < items.Count; i++)
                if (list.IsGroupingEnabled) { var g = items.GetGroup(i); rows.Add(Text(g.HeaderContent)); for (int j = 0; j < g.Count; j++) rows.Add(Text(g[j])); }
                else rows.Add(Text(items[i]));
            return rows;
        });

        /// <summary>Picks an account: the label shows its name (or its code while its attributes are not cached, as for the login's own on a first sign-in).</summary>
        static void Pick(DetailPage home, int index, params string[] names)
        {
            var picker = Session.Field<MyPicker>(home, "picker");
            ActivityHost.Run(() => picker.SelectedIndex = index);
            Assert.True(Device.WaitFor(() => names.Contains(Session.Field<Label>(home, "lblPicker").Text)), names[0]);
            Assert.True(Device.WaitFor(() => Session.Field<string>(DetailPage.Dashboard, "DealerCode") == picker.Items[index]));
            Settle(home);
        }

        [Fact]
        public void HomeListsTheSisterAccountsAndSwitchesToThem()
        {
            // From a cleared phone (app settings, "Clear storage"), so this is the dealer's first sign-in.
            device.Launch();
            ActivityHost.Run(() =>
            {
                Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit().Clear().Apply();
                var db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
                foreach (var table in db.QueryScalars<string>("select name from sqlite_master where type = 'table'")) db.Execute($"delete from \"{table}\"");
            });
            var home = Home();
            Assert.StartsWith("Logged In @ ", Device.Find<Label>(home, l => l.Text?.StartsWith("Logged In @") == true).Text);
            Assert.Equal(new[] { "dashboard_touch.png", "alert.png", "report.png" }, new[] { home.imgDashboard, home.imgAlerts, home.imgReports }.Select(i => ((FileImageSource)i.Source).File));
            var picker = Session.Field<MyPicker>(home, "picker");
            Assert.Equal(new[] { "0000123456", "0000123457" }, picker.Items);
            Assert.Equal("Sample Paints", Session.Field<Label>(home, "lblPicker").Text);

            Pick(home, 1, "Sample Paints Annex");
            Assert.Equal("150000.00", Figure("Credit Limit : "));
            var carts = device.Hybris("cops/users/0000123457_01/carts?salesType=RETAIL")["carts"].AsArray();
            Assert.Equal(Values.Cart_ID, (string)Assert.Single(carts)["cartID"]);

            Pick(home, 0, "Sample Paints", "0000123456");
            Assert.Equal("500000.00", Figure("Credit Limit : "));

            // Refresh rebuilds only the active view.
            Device.Tap(home.imgAlerts);
            var alerts = DetailPage.Alerts; var dashboard = DetailPage.Dashboard;
            int toasts = Device.ToastCount;
            Device.Tap(home.toolbar.imgRefresh);
            Assert.True(Device.Toasted(toasts, "Refreshing page..."));
            Assert.NotSame(alerts, DetailPage.Alerts);
            Assert.Same(dashboard, DetailPage.Dashboard);
            Assert.Same(DetailPage.Alerts, ActivityHost.Run(() => home.mainContainer.Children[4]));

            // The next start signs in from the saved session and lists the accounts the first sign-in kept, so the own one has its name.
            home = Home();
            Assert.True(Device.WaitFor(() => Session.Field<MyPicker>(home, "picker").Items.SequenceEqual(new[] { "0000123456", "0000123457" })));
            Pick(home, 1, "Sample Paints Annex");
            AlertsAre(home, "9301000020");
            Pick(home, 0, "Sample Paints");

            // Another dealer signed in on the same phone reads only his own alerts too.
            Session.SignIn(device, "234567", "demo@123");
            AlertsAre((DetailPage)Device.Visible, "9201000010", "9202000011");
        }

        /// <summary>Opens the alerts tab: it lists the invoice alerts of these invoices and nothing else.</summary>
        static void AlertsAre(DetailPage home, params string[] invoices)
        {
            Device.Tap(home.imgAlerts);
            Settle(home);
            var rows = Rows(Device.Find<ListView>(DetailPage.Alerts));
            Assert.Equal(invoices.Length, rows.Count);
            Assert.All(invoices, invoice => Assert.Contains(rows, r => r.Contains("Inv. No.`" + invoice)));
        }

        [Fact]
        public void DashboardShowsTheFiguresOfEachAccount()
        {
            var home = Home();
            Assert.NotNull(Device.Label(DetailPage.Dashboard, "KEY INFORMATION OF MY ACCOUNT"));
            foreach (var f in Figures) Assert.Equal(f.Value, Figure(f.Key));
            Assert.Matches(@"^Last Updated On : \d\d/\d\d/\d{4} ", Device.Find<Label>(DetailPage.Dashboard, l => l.Text?.StartsWith("Last Updated") == true).Text);
            // Kept in the dealer's own database, which the next start shows first.
            var kept = DependencyService.Get<ISQLite>().GetConnection("0000123456").Table<Dashboard>().ToList();
            Assert.Equal(new[] { "80409", "14632", "31624", "45029" }, new[] { kept.Single().NetOutstanding, kept[0].OverDueAmt, kept[0].TodayAmtDue, kept[0].AmountDue7 });

            // The sister account: one T101 cheque, and one invoice (9301000020, 4390) due in two days.
            Pick(home, 1, "Sample Paints Annex");
            Assert.Equal(new[] { "1", "150000.00", "4390", "4390", "0", "0" }, Figures.Keys.Select(Figure));
            Pick(home, 0, "Sample Paints", "0000123456");
        }

        [Fact]
        public void BlankChequesListTheAccountsCheques()
        {
            var home = Home();
            int toasts = Device.ToastCount;
            // Refresh tapped while the page's own load is still running.
            TapAtOnce(() => (View)Device.Label(DetailPage.Dashboard, "Blank Cheques : ").Parent, () => ((BlankChequePage)Platform.Current.ModalStack.Last()).toolbar.imgRefresh);
            Assert.True(Device.Toasted(toasts, "Please wait, Loading in progress..."));
            var page = Assert.IsType<BlankChequePage>(Top);
            Assert.True(Device.WaitFor(() => Device.Find<Label>(page, l => l.Text?.StartsWith("Last Updated On : ") == true) != null));
            Assert.Equal(new[] { "000123 BANK01", "000124 BANK02", "000131 BANK01" }, Rows(Device.Find<ListView>(page)));
            Device.Tap(page.toolbar.imgNav);
            Assert.Null(Top);
        }

        [Fact]
        public void DueFiguresOpenTheirInvoicesByDueDate()
        {
            var home = Home();
            string Day(int d) => " Date : " + System.DateTime.Today.AddDays(d).ToString("dd/MM/yyyy") + " Doc. No. Doc. Date Amount";
            string Inv(string doc, int d, string amount) => doc + " " + System.DateTime.Today.AddDays(d).ToString("dd/MM/yyyy") + " " + amount;
            string[] overdue = { Day(-2), Inv("9102000002", -5, "14632.00"), Day(0), Inv("9103000003", -30, "16992.00") };
            // Overdue and today's lists both take what is due before now, today's invoices included.
            foreach (var (figure, title, rows) in new[] { ("Overdue Amount : ", "Overdue Amount", overdue), ("Today's Amount Due : ", "Today Amount Due", overdue),
                ("Amount Due for next 7 days  : ", "Amount Due 7 Days", new[] { Day(5), Inv("9101000001", 0, "13404.80") }.Concat(overdue).ToArray()) })
            {
                TapRow(DetailPage.Dashboard, figure);
                var page = Assert.IsType<DashboardDetailPage>(Top);
                Assert.NotNull(Device.Label(page, title));
                Assert.Equal(rows, Rows(Device.Find<ListView>(page)));
                Device.Tap(Device.Find<PageToolbar>(page).imgBack);
                Settle(home);
            }

            // The sister account has nothing overdue: the page opens empty after a warning.
            Pick(home, 1, "Sample Paints Annex");
            int toasts = Device.ToastCount;
            TapRow(DetailPage.Dashboard, "Overdue Amount : ");
            Assert.True(Device.Toasted(toasts, "No item found, Please retry!"));
            var empty = Assert.IsType<DashboardDetailPage>(Top);
            Assert.Empty(Rows(Device.Find<ListView>(empty)));
            Device.Tap(Device.Find<PageToolbar>(empty).imgBack);
            Pick(home, 0, "Sample Paints", "0000123456");
        }

        [Fact]
        public void PlaceOrderOpensTheOrderPage()
        {
            Home();
            var button = Device.Find<Button>(DetailPage.Dashboard);
            ActivityHost.Run(() => ((IButtonController)button).SendClicked());
            Assert.True(Device.WaitFor(() => Platform.Current.ModalStack.LastOrDefault() is OrderMainPage));
        }

        [Fact]
        public void AlertsOpenTheInvoiceOfAnInvoiceAlert()
        {
            var home = Home();
            Device.Tap(home.imgAlerts);
            Settle(home);
            var list = Device.Find<ListView>(DetailPage.Alerts);
            var alerts = Rows(list);
            Assert.Contains("New QPS scheme launched for this month", alerts);
            Assert.Contains(alerts, a => a.StartsWith("Order 0012345673 invoiced. Inv. No.`9103000003`"));

            // Pulled to refresh while the list is still loading.
            int toasts = Device.ToastCount;
            ActivityHost.Run(() => { ((IListViewController)list).SendRefreshing(); ((IListViewController)list).SendRefreshing(); });
            Assert.True(Device.Toasted(toasts, "Please wait or Refresh page"));
            Settle(home);

            // 9301000020 is the sister account's invoice, found by asking for each linked account's invoices.
            Assert.True(Device.WaitFor(() => Session.Field<MyPicker>(home, "picker").Items.Count == 2));
            foreach (var (order, invoice, lines) in new[] { ("0012345672", "9102000002", new[] { "EXT EMULSION BRILLIANT WHITE 10L 4 12400 2232 14632" }),
                ("0012345671", "9101000001", new[] { "EXT EMULSION IVORY 4L 8 ", "INT EMULSION MINT GREEN 1L 6 " }), ("0012345695", "9301000020", new[] { "EXT EMULSION IVORY 1L 12 " }) })
            {
                list = Device.Find<ListView>(DetailPage.Alerts);
                int row = Rows(list).FindIndex(a => a.Contains("Inv. No.`" + invoice));
                ActivityHost.Run(() => list.NotifyRowTapped(row, null));
                Assert.True(Device.WaitFor(() => Device.Visible is InvoiceDetailPage));
                var page = Device.Visible;
                Assert.NotNull(Device.Label(page, "Invoice #" + invoice));
                Assert.NotNull(Device.Label(page, order));
                var shown = Rows(Device.Find<ListView>(page));
                Assert.Equal(lines.Length, shown.Count);
                Assert.All(lines.Zip(shown), l => Assert.StartsWith(l.First, l.Second));
                Device.Tap(Device.Find<PageToolbar>(page).imgBack);
                Settle(home);
            }

            // Any other alert opens nothing when tapped.
            list = Device.Find<ListView>(DetailPage.Alerts);
            int info = Rows(list).IndexOf("New QPS scheme launched for this month");
            ActivityHost.Run(() => list.NotifyRowTapped(info, null));
            Assert.Null(Top);

            // Tapped alerts are read: a refreshed list leaves them out.
            Device.Tap(home.toolbar.imgRefresh);
            Settle(home);
            alerts = Rows(Device.Find<ListView>(DetailPage.Alerts));
            Assert.DoesNotContain(alerts, a => a.Contains("9102000002") || a.Contains("9101000001") || a.Contains("New QPS"));
            Assert.Contains(alerts, a => a.Contains("9103000003"));
        }

        [Fact]
        public void ReportsTabSwitchesBetweenTheTwoStatements()
        {
            var home = Home();
            Device.Tap(home.imgReports);
            var reports = DetailPage.Reports;
            Assert.Same(reports, ActivityHost.Run(() => home.mainContainer.Children[4]));
            var content = ActivityHost.Run(() => ((StackLayout)reports.Content).Children);
            Assert.Same(viewReport.Orders, content[0]);
            Assert.NotNull(Device.Find<Button>(content[0], b => b.Text == "GO"));

            Device.Tap(Session.ImageOf(reports, "account_statement.png"));
            Assert.Same(viewReport.Accounts, content[0]);
            Assert.NotNull(Session.ImageOf(reports, "account_statement_ontouch.png"));
            Assert.NotNull(Session.ImageOf(reports, "order_statement.png"));
            Assert.True(Device.WaitFor(() => Device.Find<Label>(reports, l => l.Text?.StartsWith("STATEMENT AS ON ") == true) != null));

            Device.Tap(Session.ImageOf(reports, "order_statement.png"));
            Assert.Same(viewReport.Orders, content[0]);
            Assert.NotNull(Session.ImageOf(reports, "order_statement_ontouch.png"));
            Assert.Equal(3, content.Count);
        }
    }
}
