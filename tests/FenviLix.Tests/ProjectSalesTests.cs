using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using FenviLix.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Page = Xamarin.Forms.Page;
using View = Android.Views.View;

namespace FenviLix.Tests
{
    /// <summary>Project sales (dealer 123456, PROJECT_SALES in office 1548): placing an order through its six screens, and tracking orders.</summary>
    [Collection("device")]
    public class ProjectSalesTests
    {
        readonly Device device;
        public ProjectSalesTests(Device device) { this.device = device; }

        const string Green = "1000012345 - A Sharma - Green Towers", Lake = "1000012346 - A Sharma - Lake View Homes";

        static void Menu(frmMain main, string title) => ActivityHost.Run(() =>
        {
            var menu = ((MasterPage)main.Master).Menu;
            menu.SelectedItem = menu.ItemsSource.Cast<MenuCategory>().First(m => m.Title == title);
        });

        static List<string> MenuTitles(frmMain main) => ActivityHost.Run(() => ((MasterPage)main.Master).Menu.ItemsSource.Cast<MenuCategory>().Select(m => m.Title).ToList());

        /// <summary>The native view of the page's renderer, once the page is on screen.</summary>
        static View Screen<T>() where T : Page
        {
            var page = Device.WaitForPage<T>();
            return ActivityHost.Run(() => (View)Platform.GetRenderer(page));
        }

        static T V<T>(View root, int id) where T : View => ActivityHost.Run(() => root.FindViewById<T>(id));
        static string Text(View root, int id) => ActivityHost.Run(() => root.FindViewById<TextView>(id).Text);
        static void Click(View root, int id) => V<View>(root, id).PerformClick();
        static bool Loaded() => Device.WaitFor(() => !Acr.UserDialogs.UserDialogs.Instance.IsLoading);

        static void Answer(string question, bool yes)
        {
            var alert = Platform.WaitForAlert();
            Assert.NotNull(alert);
            Assert.Contains(question, alert.ToString());
            alert.Answer(yes);
        }

        static void Pick(Spinner spinner, string text) =>
            spinner.SetSelection(ActivityHost.Run(() => Enumerable.Range(0, spinner.Count).First(i => spinner.Adapter.GetItem(i).ToString() == text)));

        /// <summary>Signs in as the project-sales dealer and opens Project Sales Order from the menu; returns the dashboard.</summary>
        View Dashboard()
        {
            Menu(Session.SignIn(device, "123456", "pass@123"), "Project Sales Order");
            return Screen<PSDashboardDetail>();
        }

        /// <summary>Dashboard, place-order tile, then DealerDetail with its STP list loaded.</summary>
        View DealerDetail()
        {
            Click(Dashboard(), Resource.Id.imgPlaceOrder);
            var dealer = Screen<DealerDetail>();
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(dealer, Resource.Id.txtSTP).DropDownItems.Count == 2));
            return dealer;
        }

        static void ChooseStp(View dealer, string stp, string plant)
        {
            V<AutoCompleteTextView>(dealer, Resource.Id.txtSTP).ChooseItem(stp);
            Assert.True(Device.WaitFor(() => Text(dealer, Resource.Id.txtStpPlant) == plant), "plant " + Text(dealer, Resource.Id.txtStpPlant));
        }

        /// <summary>Place order on DealerDetail; returns ProjectSalesOrder once its products are listed.</summary>
        static View OrderPage(View dealer)
        {
            Click(dealer, Resource.Id.btnPlaceOrder);
            var order = Screen<ProjectSalesOrder>();
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(order, Resource.Id.autoShade).DropDownItems.Count > 0));
            return order;
        }

        /// <summary>Picks product and shade, then presses + on the given pack rows; returns the pack list.</summary>
        static ListView Packs(View order, string product, string shade, params int[] plus)
        {
            var packs = V<ListView>(order, Resource.Id.listPacks);
            V<AutoCompleteTextView>(order, Resource.Id.autoShade).ChooseItem(product);
            var shades = V<AutoCompleteTextView>(order, Resource.Id.autoSKU);
            Assert.True(Device.WaitFor(() => shades.DropDownItems.Contains(shade)), string.Join("|", shades.DropDownItems));
            shades.ChooseItem(shade);
            Assert.True(Device.WaitFor(() => packs.ChildCount > 0 && Loaded()));
            foreach (int row in plus)
            {
                V<ImageButton>(packs.GetChildAt(row), Resource.Id.btnPlus).PerformClick();
                Assert.True(Loaded());
            }
            return packs;
        }

        static void AddToCart(View order)
        {
            int toasts = Device.ToastCount;
            Click(order, Resource.Id.btnAdd);
            Assert.True(Device.Toasted(toasts, "Added to cart"));
        }

        /// <summary>View cart on ProjectSalesOrder; returns the cart page once the server cart is listed.</summary>
        static View Cart(View order)
        {
            Click(order, Resource.Id.btnViewCart);
            var cart = Screen<PSOOrderCartPage>();
            Assert.True(Device.WaitFor(() => V<ListView>(cart, Resource.Id.lstCart).Adapter != null && Loaded()));
            return cart;
        }

        static List<string> Lines(View cart) => ActivityHost.Run(() =>
        {
            var list = cart.FindViewById<ListView>(Resource.Id.lstCart);
            return Enumerable.Range(0, list.ChildCount).Select(i => list.GetChildAt(i)).Select(r =>
                r.FindViewById<TextView>(Resource.Id.txt_Psoordertype).Text + " " + r.FindViewById<TextView>(Resource.Id.txt_Skucode).Text + " x" +
                r.FindViewById<TextView>(Resource.Id.edt_Qnty).Text).ToList();
        });

        /// <summary>Empties the server cart with the cart page's Clear, then goes back to the order page.</summary>
        static void EmptyCart(View order)
        {
            var cart = Cart(order);
            if (Lines(cart).Count > 0)
            {
                Click(cart, Resource.Id.btnCartSync);
                Answer("Do you want to clear cart?", true);
                Assert.True(Device.WaitFor(() => Lines(cart).Count == 0 && Loaded()));
            }
            Back<ProjectSalesOrder>();
        }

        static void Back<T>() where T : Page
        {
            ActivityHost.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync());
            Device.WaitForPage<T>();
        }

        /// <summary>On ContractorDetail: contractor, site person and number, Submit.</summary>
        static void Submit(View contractor, string name, string number, string pick = null)
        {
            if (pick != null) V<AutoCompleteTextView>(contractor, Resource.Id.txtContractorName).ChooseItem(pick);
            V<EditText>(contractor, Resource.Id.txtSiteName).Enter(name);
            V<EditText>(contractor, Resource.Id.txtSiteContact).Enter(number);
            Click(contractor, Resource.Id.btnSubmit);
        }

        static List<View> Rows(ListView list) => ActivityHost.Run(() => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).ToList());

        /// <summary>On TrackOrder: searches and returns the listed order numbers.</summary>
        static List<string> Search(View track, int toasts = -1)
        {
            var list = V<ListView>(track, Resource.Id.lstOrder);
            var before = ActivityHost.Run(() => list.Adapter);
            Click(track, Resource.Id.btnSubmit);
            Assert.True(Device.WaitFor(() => list.Adapter != before && Loaded()));
            return Rows(list).Select(r => Text(r, Resource.Id.txtOrderNo)).ToList();
        }

        [Fact]
        public void PlacingAProjectOrderShowsItsNumberAndDetailsAndTrackOrdersFindsIt()
        {
            var dealer = DealerDetail();
            Assert.Equal("0000123456", Text(dealer, Resource.Id.txtDealerCode));
            Assert.Equal("Sample Paints", Text(dealer, Resource.Id.txtDealerName));
            ChooseStp(dealer, Green, "2001");
            var order = OrderPage(dealer);
            EmptyCart(order);
            var packs = Packs(order, "0012 EXT EMULSION", "Q521 IVORY", 1, 1);
            var row = packs.GetChildAt(1);
            Assert.Equal(new[] { "0012Q521320", "2", "12.5" }, new[] { Text(row, Resource.Id.SKUID), Text(row, Resource.Id.edit_pack_quantitiy), Text(row, Resource.Id.edit_rebate) });
            // 24 tins of 0012Q521320 at the STP's plant 2001.
            Assert.Equal(Resource.Drawable.green, V<ImageView>(row, Resource.Id.img_stock_status).ImageResource);
            AddToCart(order);

            var cart = Cart(order);
            Assert.Equal("A Sharma - Green Towers", Text(cart, Resource.Id.txtSiteName));
            Assert.Equal(new[] { "R 0012Q521320 x2" }, Lines(cart));
            Pick(V<Spinner>(cart, Resource.Id.payTermPicker), "Immediate");
            Click(cart, Resource.Id.btnPlaceOrder);

            var contractor = Screen<ContractorDetail>();
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(contractor, Resource.Id.txtContractorName).DropDownItems.Count == 2));
            Submit(contractor, "Site Engineer", "9876543210", "C0002 - Build Right Works");
            Answer("Do you want to place order?", true);

            var confirm = Screen<PSOOrderConfirmationPage>();
            var number = ActivityHost.Run(() => (TextView)confirm.FindViewById<LinearLayout>(Resource.Id.linearLayout2).GetChildAt(0));
            Assert.Matches("^00123456[0-9]{2}$", number.Text);
            Assert.Equal(Android.Views.ViewStates.Gone, V<TextView>(confirm, Resource.Id.errorMessage).Visibility);
            number.PerformClick();

            var detail = Screen<OrderDetail>();
            Assert.True(Device.WaitFor(() => Text(detail, Resource.Id.txtOrderNo) == number.Text && Loaded()));
            Assert.Equal("0000123456 - Sample Paints", Text(detail, Resource.Id.txtDealerName));
            Assert.Equal("Z000 - Immediate", Text(detail, Resource.Id.txtPaymentTerm));
            Assert.Equal("1000012345 A Sharma - Green Towers", Text(detail, Resource.Id.txtSTPCode) + " " + Text(detail, Resource.Id.txtSTPName));
            Assert.Equal("Site Engineer 9876543210", Text(detail, Resource.Id.txtSCP) + " " + Text(detail, Resource.Id.txtSCn));
            Assert.Equal("C0002 - Build Right Works", Text(detail, Resource.Id.txtContractor));
            Assert.Equal("Pending Approval", Text(detail, Resource.Id.txtStatus));
            var line = V<ListView>(detail, Resource.Id.lstProduct).GetChildAt(0);
            Assert.Equal("0012Q521320 2.000", Text(line, Resource.Id.txt_sku_code) + " " + Text(line, Resource.Id.edit_conf_qty));

            Back<PSOOrderConfirmationPage>();
            Click(confirm, Resource.Id.btnPlaceNewOrder);
            Assert.True(Device.WaitFor(() => Device.Visible is DetailPage));
            Menu(Session.Home as frmMain, "Project Sales Order");
            Click(Screen<PSDashboardDetail>(), Resource.Id.imgTrackOrder);
            var track = Screen<TrackOrder>();
            V<EditText>(track, Resource.Id.txtOrderNo).Enter(number.Text);
            Assert.Equal(new[] { number.Text }, Search(track));
            Assert.Equal("Pending Approval", Text(Rows(V<ListView>(track, Resource.Id.lstOrder))[0], Resource.Id.txtStatus));
        }

        [Fact]
        public void TrackOrdersSearchesByOrderNumberStpOrDatesAndOpensAnOrder()
        {
            Click(Dashboard(), Resource.Id.imgTrackOrder);
            var track = Screen<TrackOrder>();
            V<EditText>(track, Resource.Id.txtOrderNo).Enter("0012345680");
            Assert.Equal(new[] { "0012345680" }, Search(track));
            var row = Rows(V<ListView>(track, Resource.Id.lstOrder))[0];
            Assert.Equal("A Sharma - Green Towers", Text(row, Resource.Id.txtSiteName));

            var by = V<Spinner>(track, Resource.Id.payTermOrder);
            Pick(by, "STP Code");
            Assert.True(Device.WaitFor(() => V<View>(track, Resource.Id.stpLayout).Visibility == Android.Views.ViewStates.Visible));
            V<AutoCompleteTextView>(track, Resource.Id.txtSTP).ChooseItem(Lake);
            Assert.Equal(new[] { "0012345681" }, Search(track));

            Pick(by, "Date");
            var all = Search(track);
            Assert.Contains("0012345680", all);
            Assert.Contains("0012345681", all);
            Assert.DoesNotContain("0012345690", all);

            row = Rows(V<ListView>(track, Resource.Id.lstOrder))[all.IndexOf("0012345681")];
            V<ImageButton>(row, Resource.Id.btnSide).PerformClick();
            var detail = Screen<OrderDetail>();
            Assert.True(Device.WaitFor(() => Text(detail, Resource.Id.txtOrderNo) == "0012345681" && Loaded()));
            Assert.Equal("C0003 - Colour Craft Co", Text(detail, Resource.Id.txtContractor));
            Assert.Equal("1000012346", Text(detail, Resource.Id.txtSTPCode));
        }

        [Fact]
        public void ProjectSalesOrderIsOnTheMenuOnlyForAProjectSalesDealer()
        {
            Assert.Contains("Project Sales Order", MenuTitles(Session.SignIn(device, "123456", "pass@123")));
            Assert.DoesNotContain("Project Sales Order", MenuTitles(Session.SignIn(device, "234567", "demo@123")));
        }
    }
}
