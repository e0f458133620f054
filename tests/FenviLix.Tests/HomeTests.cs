using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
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
        // 9102000002 (due -2 days, 14632), 9103000003 (due today, 16992), 9101000001 (due +5, 13405), 9105000005 (due +28, 36580),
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

        /// <summary>Waits for the dashboard on screen to finish loading (the views are rebuilt when the picker first takes the dealer).</summary>
        static void Settle(DetailPage home)
        {
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Device.WaitFor(() => DetailPage.Dashboard.Parent != null && Device.Find<ActivityIndicator>(DetailPage.Dashboard) == null
                    && Device.Find<Label>(DetailPage.Dashboard, l => l.Text?.StartsWith("Last Updated On : ") == true) != null, 30000), "dashboard did not load");
                Thread.Sleep(300);
            }
        }

        static string Figure(string name) => ActivityHost.Run(() =>
            ((Layout<View>)Device.Label(DetailPage.Dashboard, name).Parent).Children.OfType<Label>().Last().Text);

        static void TapRow(Element root, string label) => Device.Tap((View)Device.Label(root, label).Parent);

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

        /// <summary>Reads a Hybris resource from the server as a client of its own.</summary>
        JsonNode Hybris(string path)
        {
            using (var http = new HttpClient())
            {
                var token = JsonNode.Parse(http.PostAsync(device.Url + "/authorizationserver/oauth/token",
                    new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result)["access_token"];
                http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                return JsonNode.Parse(http.GetStringAsync(device.Url + "/aemintegration/v2/" + path).Result);
            }
        }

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
            var home = Home();
            Assert.StartsWith("Logged In @ ", Device.Find<Label>(home, l => l.Text?.StartsWith("Logged In @") == true).Text);
            Assert.Equal(new[] { "dashboard_touch.png", "alert.png", "report.png" }, new[] { home.imgDashboard, home.imgAlerts, home.imgReports }.Select(i => ((FileImageSource)i.Source).File));
            var picker = Session.Field<MyPicker>(home, "picker");
            Assert.Equal(new[] { "0000123456", "0000123457" }, picker.Items);
            Assert.Equal("Sample Paints", Session.Field<Label>(home, "lblPicker").Text);

            Pick(home, 1, "Sample Paints Annex");
            Assert.Equal("150000.00", Figure("Credit Limit : "));
            var carts = Hybris("cops/users/0000123457_01/carts?salesType=RETAIL")["carts"].AsArray();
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
        }
    }
}
