/*
 * Drives the project-sales screens of the Android app end to end through xUnit facts that share
 * one device fixture through the "device" collection. Each fact signs in and reaches a page
 * through menu picks and button clicks. It then reads or taps native views found by resource id,
 * and each lookup is wrapped in ActivityHost.Run. Waits pass a condition to Device.WaitFor,
 * usually joined with Idle, so a step reads the screen only after the loading dialog for a server
 * call has closed. Helpers follow the screens in order: Dashboard, DealerDetail, ChooseStp,
 * OrderPage, Packs, AddToCart, Cart, then ContractorDetail and the confirmation page. The cart
 * lives on the server and outlives a fact, so facts that add to it call EmptyCart before adding.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using FenviLix.Droid;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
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
        /// <summary>
        /// Fixture handed to Session.SignIn. xUnit runs the facts of one collection one after
        /// another, so every fact here works on the same app and server state.
        /// </summary>
        readonly Device device;
        public ProjectSalesTests(Device device) { this.device = device; }

        /// <summary>
        /// The two STP entries exactly as the STP dropdown lists them, code first. They are passed
        /// whole to ChooseItem. ChooseStp checks them against plants 2001 and 2003.
        /// </summary>
        const string Green = "1000012345 - A Sharma - Green Towers", Lake = "1000012346 - A Sharma - Lake View Homes";

        /// <summary>
        /// Selects the menu entry by exact title. First throws when no entry has that title, so a
        /// dealer without the entry fails at this call.
        /// </summary>
        static void Menu(frmMain main, string title) => ActivityHost.Run(() =>
        {
            var menu = ((MasterPage)main.Master).Menu;
            menu.SelectedItem = menu.ItemsSource.Cast<MenuCategory>().First(m => m.Title == title);
        });

        /// <summary>
        /// Titles of every menu entry, used to compare what two dealers are offered.
        /// </summary>
        static List<string> MenuTitles(frmMain main) => ActivityHost.Run(() => ((MasterPage)main.Master).Menu.ItemsSource.Cast<MenuCategory>().Select(m => m.Title).ToList());

        /// <summary>The native view of the page's renderer, once the page is on screen.</summary>
        static View Screen<T>() where T : Page
        {
            // WaitForPage blocks until a page of type T is shown. The renderer is then cast to an
            // Android View, and that view is the root searched by every id lookup below.
            var page = Device.WaitForPage<T>();
            return ActivityHost.Run(() => (View)Platform.GetRenderer(page));
        }

        /// <summary>
        /// FindViewById returns null when the id is not under root. A missing view therefore shows
        /// up as a NullReferenceException where the caller uses it.
        /// </summary>
        static T V<T>(View root, int id) where T : View => ActivityHost.Run(() => root.FindViewById<T>(id));
        static string Text(View root, int id) => ActivityHost.Run(() => root.FindViewById<TextView>(id).Text);
        static void Click(View root, int id) => V<View>(root, id).PerformClick();
        /// <summary>
        /// False while the Acr.UserDialogs loading indicator is shown. Waits combine it with a view
        /// condition so that a server call started by a tap has finished before values are read.
        /// </summary>
        static bool Idle() => !Acr.UserDialogs.UserDialogs.Instance.IsLoading;
        /// <summary>
        /// Used after taps that start a server call, such as + on a pack or a cart-line button.
        /// </summary>
        static bool Loaded() => Device.WaitFor(Idle);

        static void Answer(string question, bool yes)
        {
            // Takes the next alert and checks that its text contains the question as a substring,
            // not an exact match. It then answers yes or no.
            var alert = Platform.WaitForAlert();
            Assert.NotNull(alert);
            Assert.Contains(question, alert.ToString());
            alert.Answer(yes);
        }

        /// <summary>
        /// Finds the index of the first adapter item whose ToString equals text and selects that
        /// index. No match makes First throw. For example, "Immediate" on the pay-term picker.
        /// </summary>
        static void Pick(Spinner spinner, string text) =>
            spinner.SetSelection(ActivityHost.Run(() => Enumerable.Range(0, spinner.Count).First(i => spinner.Adapter.GetItem(i).ToString() == text)));

        /// <summary>Signs in as the project-sales dealer, waits as a user does until the home has stored the STP list, and opens
        /// Project Sales Order from the menu; returns the dashboard.</summary>
        View Dashboard()
        {
            var main = Session.SignIn(device, "123456", "pass@123");
            // Waits until the dealer's local STPData table has rows. Without this wait,
            // DealerDetail could open before the home page has stored the list that the stored
            // case relies on.
            Assert.True(Device.WaitFor(() => Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode).Table<STPData>().Count() > 0));
            Menu(main, "Project Sales Order");
            return Screen<PSDashboardDetail>();
        }

        /// <summary>Dashboard, place-order tile, then DealerDetail with its STP list loaded; unless stored, the dealer database
        /// holds no STP list first, as before the home has stored it.</summary>
        View DealerDetail(bool stored = true)
        {
            var dashboard = Dashboard();
            // Deleting the rows before the tap means the 2-entry wait below passes only if
            // DealerDetail fills the STP list without stored rows.
            if (!stored) ActivityHost.Run(() => Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode).DeleteAll<STPData>());
            Click(dashboard, Resource.Id.imgPlaceOrder);
            var dealer = Screen<DealerDetail>();
            // Exactly two entries, Green and Lake, are expected for this dealer.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(dealer, Resource.Id.txtSTP).DropDownItems.Count == 2));
            return dealer;
        }

        static void ChooseStp(View dealer, string stp, string plant)
        {
            V<AutoCompleteTextView>(dealer, Resource.Id.txtSTP).ChooseItem(stp);
            // The message argument is built after WaitFor returns, so a failure reports the plant
            // text as it stood when the wait ended.
            Assert.True(Device.WaitFor(() => Text(dealer, Resource.Id.txtStpPlant) == plant), "plant " + Text(dealer, Resource.Id.txtStpPlant));
        }

        /// <summary>Place order on DealerDetail; returns ProjectSalesOrder once its products are listed.</summary>
        static View OrderPage(View dealer)
        {
            Click(dealer, Resource.Id.btnPlaceOrder);
            var order = Screen<ProjectSalesOrder>();
            // The page counts as ready once the product list in autoShade has items. Packs depends
            // on that list.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(order, Resource.Id.autoShade).DropDownItems.Count > 0));
            return order;
        }

        /// <summary>Picks product and shade, then presses + on the given pack rows; returns the pack list.</summary>
        static ListView Packs(View order, string product, string shade, params int[] plus)
        {
            var packs = V<ListView>(order, Resource.Id.listPacks);
            // The product goes into autoShade first. The shade list in autoSKU is filled only
            // after that pick, hence the wait below.
            V<AutoCompleteTextView>(order, Resource.Id.autoShade).ChooseItem(product);
            var shades = V<AutoCompleteTextView>(order, Resource.Id.autoSKU);
            // On failure the message lists the shades present at that moment, separated by "|".
            Assert.True(Device.WaitFor(() => shades.DropDownItems.Contains(shade)), string.Join("|", shades.DropDownItems));
            shades.ChooseItem(shade);
            // ChildCount counts only the pack rows laid out on screen. With no plus arguments,
            // Packs just lists the packs at quantity zero.
            Assert.True(Device.WaitFor(() => packs.ChildCount > 0 && Idle()));
            return Plus(packs, plus);
        }

        static ListView Plus(ListView packs, params int[] rows)
        {
            foreach (int row in rows)
            {
                // Each + starts a server call, and Loaded waits for it before the next tap. For
                // example, rows 1, 1 leave row 1 at quantity 2, as the first fact checks.
                V<ImageButton>(packs.GetChildAt(row), Resource.Id.btnPlus).PerformClick();
                Assert.True(Loaded());
            }
            return packs;
        }

        static void AddToCart(View order)
        {
            // Toasted gets the count from before the click, which ties the check to toasts raised
            // by this click and not to an older "Added to cart".
            int toasts = Device.ToastCount;
            Click(order, Resource.Id.btnAdd);
            Assert.True(Device.Toasted(toasts, "Added to cart"));
        }

        /// <summary>View cart on ProjectSalesOrder; returns the cart page once the server cart is listed.</summary>
        static View Cart(View order)
        {
            Click(order, Resource.Id.btnViewCart);
            var cart = Screen<PSOOrderCartPage>();
            // The cart page counts as ready once its list has an adapter and no loading dialog is
            // showing.
            Assert.True(Device.WaitFor(() => V<ListView>(cart, Resource.Id.lstCart).Adapter != null && Idle()));
            return cart;
        }

        /// <summary>
        /// Formats each laid-out cart row as type, SKU and quantity, for example "R 0012Q521320
        /// x2". Rows not laid out are missing from the result.
        /// </summary>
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
            // The cart may already be empty, and then no clear prompt is raised. Clicking in that
            // case would make Answer wait for an alert that never comes.
            if (Lines(cart).Count > 0)
            {
                // On the cart page this button raises the clear-cart prompt answered on the next
                // line.
                Click(cart, Resource.Id.btnCartSync);
                Answer("Do you want to clear cart?", true);
                Assert.True(Device.WaitFor(() => Lines(cart).Count == 0 && Idle()));
            }
            // The cart page is pushed modally, so Back pops it and waits for the order page again.
            Back<ProjectSalesOrder>();
        }

        static void Back<T>() where T : Page
        {
            // PopModalAsync is not awaited. WaitForPage<T> then waits until T is the visible page.
            ActivityHost.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync());
            Device.WaitForPage<T>();
        }

        /// <summary>On ContractorDetail: contractor, site person and number, Submit.</summary>
        static void Submit(View contractor, string name, string number, string pick = null)
        {
            // With no pick, the contractor field keeps whatever it holds, which lets the
            // validation fact resubmit with the same contractor.
            if (pick != null) V<AutoCompleteTextView>(contractor, Resource.Id.txtContractorName).ChooseItem(pick);
            V<EditText>(contractor, Resource.Id.txtSiteName).Enter(name);
            V<EditText>(contractor, Resource.Id.txtSiteContact).Enter(number);
            Click(contractor, Resource.Id.btnSubmit);
        }

        /// <summary>
        /// Snapshot of the rows laid out at the time of the call. Later changes to the list do not
        /// update it.
        /// </summary>
        static List<View> Rows(ListView list) => ActivityHost.Run(() => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).ToList());

        /// <summary>On TrackOrder: searches and returns the listed order numbers.</summary>
        static List<string> Search(View track, int toasts = -1)
        {
            var list = V<ListView>(track, Resource.Id.lstOrder);
            // Keeping the old adapter lets the wait require a new adapter instance, so the rows
            // read belong to this search and not to the last one.
            var before = ActivityHost.Run(() => list.Adapter);
            Click(track, Resource.Id.btnSubmit);
            Assert.True(Device.WaitFor(() => list.Adapter != before && Idle()));
            return Rows(list).Select(r => Text(r, Resource.Id.txtOrderNo)).ToList();
        }

        [Fact]
        public void PlacingAProjectOrderShowsItsNumberAndDetailsAndTrackOrdersFindsIt()
        {
            var dealer = DealerDetail();
            // The dealer code is shown padded to ten digits.
            Assert.Equal("0000123456", Text(dealer, Resource.Id.txtDealerCode));
            Assert.Equal("Sample Paints", Text(dealer, Resource.Id.txtDealerName));
            ChooseStp(dealer, Green, "2001");
            var order = OrderPage(dealer);
            EmptyCart(order);
            // + is tapped twice on row 1, so row 1 reads quantity 2 below.
            var packs = Packs(order, "0012 EXT EMULSION", "Q521 IVORY", 1, 1);
            var row = packs.GetChildAt(1);
            Assert.Equal(new[] { "0012Q521320", "2", "12.5" }, new[] { Text(row, Resource.Id.SKUID), Text(row, Resource.Id.edit_pack_quantitiy), Text(row, Resource.Id.edit_rebate) });
            // 24 tins of 0012Q521320 at the STP's plant 2001.
            Assert.Equal(Resource.Drawable.green, V<ImageView>(row, Resource.Id.img_stock_status).ImageResource);
            AddToCart(order);

            var cart = Cart(order);
            Assert.Equal("A Sharma - Green Towers", Text(cart, Resource.Id.txtSiteName));
            // "R" is the line type this cart shows for a pack picked from the normal product list.
            Assert.Equal(new[] { "R 0012Q521320 x2" }, Lines(cart));
            // The picker shows "Immediate". The order detail later shows it as "Z000 - Immediate".
            Pick(V<Spinner>(cart, Resource.Id.payTermPicker), "Immediate");
            Click(cart, Resource.Id.btnPlaceOrder);

            var contractor = Screen<ContractorDetail>();
            // Green's STP offers two contractors. The contractor-detail fact shows that Lake's
            // offers one.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(contractor, Resource.Id.txtContractorName).DropDownItems.Count == 2));
            Submit(contractor, "Site Engineer", "9876543210", "C0002 - Build Right Works");
            Answer("Do you want to place order?", true);

            var confirm = Screen<PSOOrderConfirmationPage>();
            // The order number is the first child of linearLayout2. The test taps it to open the
            // order detail.
            var number = ActivityHost.Run(() => (TextView)confirm.FindViewById<LinearLayout>(Resource.Id.linearLayout2).GetChildAt(0));
            // A ten-digit number with a fixed prefix and any two final digits.
            Assert.Matches("^00123456[0-9]{2}$", number.Text);
            // A Gone error view means the confirmation carries no error text.
            Assert.Equal(Android.Views.ViewStates.Gone, V<TextView>(confirm, Resource.Id.errorMessage).Visibility);
            number.PerformClick();

            var detail = Screen<OrderDetail>();
            // Waits until the detail shows this order's number and its load has finished.
            Assert.True(Device.WaitFor(() => Text(detail, Resource.Id.txtOrderNo) == number.Text && Idle()));
            Assert.Equal("0000123456 - Sample Paints", Text(detail, Resource.Id.txtDealerName));
            Assert.Equal("Z000 - Immediate", Text(detail, Resource.Id.txtPaymentTerm));
            // STP code and name are separate fields on the detail, so they are joined here for one
            // comparison.
            Assert.Equal("1000012345 A Sharma - Green Towers", Text(detail, Resource.Id.txtSTPCode) + " " + Text(detail, Resource.Id.txtSTPName));
            Assert.Equal("Site Engineer 9876543210", Text(detail, Resource.Id.txtSCP) + " " + Text(detail, Resource.Id.txtSCn));
            Assert.Equal("C0002 - Build Right Works", Text(detail, Resource.Id.txtContractor));
            Assert.Equal("Pending Approval", Text(detail, Resource.Id.txtStatus));
            var line = V<ListView>(detail, Resource.Id.lstProduct).GetChildAt(0);
            // The confirmed quantity is shown with three decimals, so 2 reads "2.000".
            Assert.Equal("0012Q521320 2.000", Text(line, Resource.Id.txt_sku_code) + " " + Text(line, Resource.Id.edit_conf_qty));

            Back<PSOOrderConfirmationPage>();
            Click(confirm, Resource.Id.btnPlaceNewOrder);
            // Place New Order leaves the project-sales pages for the main DetailPage.
            Assert.True(Device.WaitFor(() => Device.Visible is DetailPage));
            // Session.Main is used because this fact did not keep the page returned by sign-in.
            Menu(Session.Main, "Project Sales Order");
            Click(Screen<PSDashboardDetail>(), Resource.Id.imgTrackOrder);
            var track = Screen<TrackOrder>();
            V<EditText>(track, Resource.Id.txtOrderNo).Enter(number.Text);
            // Searching by the new number lists exactly that order, still Pending Approval.
            Assert.Equal(new[] { number.Text }, Search(track));
            Assert.Equal("Pending Approval", Text(Rows(V<ListView>(track, Resource.Id.lstOrder))[0], Resource.Id.txtStatus));
        }

        [Fact]
        public void TrackOrdersSearchesByOrderNumberStpOrDatesAndOpensAnOrder()
        {
            Click(Dashboard(), Resource.Id.imgTrackOrder);
            var track = Screen<TrackOrder>();
            // Search by order number with fixture order 0012345680.
            V<EditText>(track, Resource.Id.txtOrderNo).Enter("0012345680");
            Assert.Equal(new[] { "0012345680" }, Search(track));
            var row = Rows(V<ListView>(track, Resource.Id.lstOrder))[0];
            Assert.Equal("A Sharma - Green Towers", Text(row, Resource.Id.txtSiteName));

            // This spinner chooses the search mode. "STP Code" shows stpLayout with the STP field.
            var by = V<Spinner>(track, Resource.Id.payTermOrder);
            Pick(by, "STP Code");
            Assert.True(Device.WaitFor(() => V<View>(track, Resource.Id.stpLayout).Visibility == Android.Views.ViewStates.Visible));
            V<AutoCompleteTextView>(track, Resource.Id.txtSTP).ChooseItem(Lake);
            // Searching by Lake's STP lists only 0012345681.
            Assert.Equal(new[] { "0012345681" }, Search(track));

            Pick(by, "Date");
            // The date fields are left as the page shows them, and the result must hold both
            // orders of this dealer.
            var all = Search(track);
            Assert.Contains("0012345680", all);
            Assert.Contains("0012345681", all);
            Assert.DoesNotContain("0012345690", all);

            // The row is found by IndexOf because the test does not rely on the order of the date
            // results.
            row = Rows(V<ListView>(track, Resource.Id.lstOrder))[all.IndexOf("0012345681")];
            // btnSide on a result row opens that order's detail.
            V<ImageButton>(row, Resource.Id.btnSide).PerformClick();
            var detail = Screen<OrderDetail>();
            Assert.True(Device.WaitFor(() => Text(detail, Resource.Id.txtOrderNo) == "0012345681" && Idle()));
            Assert.Equal("C0003 - Colour Craft Co", Text(detail, Resource.Id.txtContractor));
            Assert.Equal("1000012346", Text(detail, Resource.Id.txtSTPCode));
        }

        [Fact]
        public void ProjectSalesOrderIsOnTheMenuOnlyForAProjectSalesDealer()
        {
            // Dealer 123456 sees Project Sales Order and dealer 234567 does not.
            Assert.Contains("Project Sales Order", MenuTitles(Session.SignIn(device, "123456", "pass@123")));
            Assert.DoesNotContain("Project Sales Order", MenuTitles(Session.SignIn(device, "234567", "demo@123")));
        }

        [Fact]
        public void DealerDetailWantsAnStpAndShowsThePlantOfTheOneChosen()
        {
            // Starts with no stored STP rows, so the two-entry wait inside DealerDetail covers
            // loading the list on this page.
            var dealer = DealerDetail(stored: false);
            ChooseStp(dealer, Green, "2001");
            // Choosing another STP replaces the plant shown.
            ChooseStp(dealer, Lake, "2003");
            // btnClearCart blanks both the STP field and the plant.
            Click(dealer, Resource.Id.btnClearCart);
            Assert.Equal("", Text(dealer, Resource.Id.txtSTP));
            Assert.Equal("", Text(dealer, Resource.Id.txtStpPlant));
            int toasts = Device.ToastCount;
            // With no STP chosen, Place Order shows a toast and the page stays on DealerDetail.
            Click(dealer, Resource.Id.btnPlaceOrder);
            Assert.True(Device.Toasted(toasts, "Please select STP Code"));
            Assert.IsType<DealerDetail>(Device.Visible);
        }

        [Fact]
        public void SpectraAndDesignerShadesListKeyedShadesWithTheirBasePacks()
        {
            var dealer = DealerDetail();
            ChooseStp(dealer, Green, "2001");
            var order = OrderPage(dealer);
            EmptyCart(order);
            // The ss button narrows the product list to the single product compared on the next
            // line.
            Click(order, Resource.Id.ss);
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(order, Resource.Id.autoShade).DropDownItems.SequenceEqual(new[] { "0045 - SPECTRA ULTIMA" }) && Idle()));
            // One + on row 0 of ROYAL TEAL, which has the two packs checked below.
            var packs = Packs(order, "0045 - SPECTRA ULTIMA", "ROYAL TEAL", 0);
            Assert.Equal(new[] { "0045BS01320", "0045BS01420" }, Rows(packs).Select(r => Text(r, Resource.Id.SKUID)));
            AddToCart(order);
            // After ds the product list again holds one entry.
            Click(order, Resource.Id.ds);
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(order, Resource.Id.autoShade).DropDownItems.Count == 1 && Idle()));
            // Two + on row 1 of WARM SAND, so that line reaches quantity 2.
            packs = Packs(order, "0045 - SPECTRA ULTIMA", "WARM SAND", 1, 1);
            Assert.Equal("0045BS02420", Text(packs.GetChildAt(1), Resource.Id.SKUID));
            AddToCart(order);
            // Both lines share one cart, each tagged with the button it was added under.
            Assert.Equal(new[] { "SS 0045BS01320 x1", "DS 0045BS02420 x2" }, Lines(Cart(order)));
            // Cart left the cart page open, so it is popped before EmptyCart opens it again.
            Back<ProjectSalesOrder>();
            EmptyCart(order);
        }

        [Fact]
        public void AnotherStpsCartIsReplacedOnlyWhenTheDealerAgrees()
        {
            var dealer = DealerDetail();
            ChooseStp(dealer, Green, "2001");
            var order = OrderPage(dealer);
            EmptyCart(order);
            Click(order, Resource.Id.ss);
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(order, Resource.Id.autoShade).DropDownItems.Count == 1 && Idle()));
            Packs(order, "0045 - SPECTRA ULTIMA", "ROYAL TEAL", 0);
            AddToCart(order);
            // Green's line stays in the server cart while the test returns to DealerDetail to pick
            // Lake.
            Back<DealerDetail>();
            ChooseStp(dealer, Lake, "2003");
            order = OrderPage(dealer);
            // No + taps, so every pack is at zero and Add is refused with NO_PRODUCT_MSG.
            var packs = Packs(order, "0057 INT EMULSION", "7204 BWHITE");
            int toasts = Device.ToastCount;
            Click(order, Resource.Id.btnAdd);
            Assert.True(Device.Toasted(toasts, Strings.NO_PRODUCT_MSG));
            // Two + on row 0 give the line x2 that appears after the replacement.
            Plus(packs, 0, 0);
            Click(order, Resource.Id.btnAdd);
            // Answering no keeps Green's line and drops the new one.
            Answer(Strings.ALERT_MSG, false);
            Assert.Equal(new[] { "SS 0045BS01320 x1" }, Lines(Cart(order)));
            Back<ProjectSalesOrder>();
            toasts = Device.ToastCount;
            Click(order, Resource.Id.btnAdd);
            // Answering yes swaps the cart, which then holds only Lake's line.
            Answer(Strings.ALERT_MSG, true);
            Assert.True(Device.Toasted(toasts, "Added to cart"));
            Assert.Equal(new[] { "R 00577204210 x2" }, Lines(Cart(order)));
            Back<ProjectSalesOrder>();
            EmptyCart(order);
        }

        [Fact]
        public void CartPageChangesTheServerCartLineByLine()
        {
            var dealer = DealerDetail();
            ChooseStp(dealer, Green, "2001");
            var order = OrderPage(dealer);
            EmptyCart(order);
            // One + on each of rows 0, 1 and 2 gives three lines at x1.
            Packs(order, "0012 EXT EMULSION", "Q521 IVORY", 0, 1, 2);
            AddToCart(order);
            var cart = Cart(order);
            Assert.Equal(new[] { "R 0012Q521210 x1", "R 0012Q521320 x1", "R 0012Q521420 x1" }, Lines(cart));
            CartButton(cart, 0, Resource.Id.btn_Plus);
            CartButton(cart, 1, Resource.Id.btn_Edit);
            V<EditText>(Rows(V<ListView>(cart, Resource.Id.lstCart))[1], Resource.Id.edt_Qnty).Enter("5");
            CartButton(cart, 1, Resource.Id.btn_Edit);
            CartButton(cart, 2, Resource.Id.btn_Minus);
            Assert.Equal(2, Lines(cart).Count);
            Back<ProjectSalesOrder>();
            // Reopening the cart reads the server's copy, confirming the changes were saved and
            // not only shown.
            cart = Cart(order);
            Assert.Equal(new[] { "R 0012Q521210 x2", "R 0012Q521320 x5" }, Lines(cart));
            CartButton(cart, 1, Resource.Id.btn_Delete);
            Back<ProjectSalesOrder>();
            cart = Cart(order);
            Assert.Equal(new[] { "R 0012Q521210 x2" }, Lines(cart));
            Click(cart, Resource.Id.btnCartSync);
            // Answering no to the clear prompt keeps the single line.
            Answer("Do you want to clear cart?", false);
            Assert.Single(Lines(cart));
            Click(cart, Resource.Id.btnCartSync);
            Answer("Do you want to clear cart?", true);
            Assert.True(Device.WaitFor(() => Lines(cart).Count == 0 && Idle()));
            int toasts = Device.ToastCount;
            // Placing an order from an empty cart is refused with a toast.
            Click(cart, Resource.Id.btnPlaceOrder);
            Assert.True(Device.Toasted(toasts, "Please add items to cart!"));
            Back<ProjectSalesOrder>();
            Assert.Empty(Lines(Cart(order)));
        }

        static void CartButton(View cart, int line, int id)
        {
            // Taps a button on one cart row, then waits for the server call the tap starts.
            V<View>(Rows(V<ListView>(cart, Resource.Id.lstCart))[line], id).PerformClick();
            Assert.True(Loaded());
        }

        [Fact]
        public void PackStockLightsAreForTheChosenStpsPlant()
        {
            var dealer = DealerDetail();
            ChooseStp(dealer, Lake, "2003");
            // 00127204420 (row 2): 20 tins at plant 2003, 50 at 2001; 00127204210 (row 0): none.
            var packs = Packs(OrderPage(dealer), "0012 EXT EMULSION", "7204 BWHITE");
            // Row 2 holds 00127204420, with stock at both plants.
            var row = packs.GetChildAt(2);
            // Each pack shows its own SKU's rebate.
            Assert.Equal(new[] { "12.5", "30" }, new[] { Text(packs.GetChildAt(0), Resource.Id.edit_rebate), Text(row, Resource.Id.edit_rebate) });
            // Plant 2003 holds 20 and plant 2001 holds 50. Entering 30 gives amber and 20 gives
            // green, so the light follows the chosen STP's plant.
            foreach (var (quantity, light) in new[] { ("30", Resource.Drawable.amber), ("20", Resource.Drawable.green) })
            {
                // The first tap opens the quantity field and the second commits it and starts a
                // server call, hence Loaded.
                V<ImageButton>(row, Resource.Id.txt_edit).PerformClick();
                V<EditText>(row, Resource.Id.edit_pack_quantitiy).Enter(quantity);
                V<ImageButton>(row, Resource.Id.txt_edit).PerformClick();
                Assert.True(Loaded());
                Assert.Equal(light, V<ImageView>(row, Resource.Id.img_stock_status).ImageResource);
            }
            // While row 2 is open, row 0's edit tap leaves row 0 shut, and row 2's own tap commits it.
            V<ImageButton>(row, Resource.Id.txt_edit).PerformClick();
            V<ImageButton>(packs.GetChildAt(0), Resource.Id.txt_edit).PerformClick();
            Assert.False(V<EditText>(packs.GetChildAt(0), Resource.Id.edit_pack_quantitiy).Enabled);
            V<EditText>(row, Resource.Id.edit_pack_quantitiy).Enter("30");
            V<ImageButton>(row, Resource.Id.txt_edit).PerformClick();
            // The commit after the blocked tap on row 0 still updates row 2's light, here to amber
            // for 30.
            Assert.True(Loaded());
            Assert.Equal(Resource.Drawable.amber, V<ImageView>(row, Resource.Id.img_stock_status).ImageResource);
            // Row 0 has no stock at either plant, so one + turns it red.
            Plus(packs, 0);
            Assert.Equal(Resource.Drawable.red, V<ImageView>(packs.GetChildAt(0), Resource.Id.img_stock_status).ImageResource);
        }

        [Fact]
        public void ContractorDetailChecksTheSiteContactAndAServerRefusalEndsTheOrder()
        {
            var dealer = DealerDetail();
            ChooseStp(dealer, Lake, "2003");
            var order = OrderPage(dealer);
            EmptyCart(order);
            Packs(order, "0057 INT EMULSION", "7204 BWHITE", 0);
            AddToCart(order);
            Click(Cart(order), Resource.Id.btnPlaceOrder);
            var contractor = Screen<ContractorDetail>();
            // Lake's STP offers only one contractor.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(contractor, Resource.Id.txtContractorName).DropDownItems.SequenceEqual(new[] { "C0003 - Colour Craft Co" })));
            // Each bad input is refused with its own toast: an empty site name, 5 digits and 11
            // digits. Only exactly 10 digits pass.
            foreach (var (name, number, says) in new[] { ("", "9876543210", "Please fill all the details"),
                ("Site Engineer", "98765", "Mobile Number cannot be less than 10 digits"), ("Site Engineer", "98765432109", "Mobile Number cannot be greater than 10 digits") })
            {
                int toasts = Device.ToastCount;
                Submit(contractor, name, number);
                Assert.True(Device.Toasted(toasts, says), says);
            }
            Submit(contractor, "Site Engineer", "9876543210");
            // Answering no leaves the order unplaced and the page on ContractorDetail.
            Answer("Do you want to place order?", false);
            Assert.IsType<ContractorDetail>(Device.Visible);

            // The same dealer empties the cart elsewhere (another device) before this one submits.
            Assert.Equal(1, OCCServices.ClearCartPSO(new PSOCartItems { dealerCode = "0000123456_01", cartId = Values.PSOCart_ID, items = new List<Items>() }).Result);
            Submit(contractor, "Site Engineer", "9876543210");
            Answer("Do you want to place order?", true);
            var dialogs = Acr.UserDialogs.UserDialogs.Instance.Pending;
            // Pending is read under a lock on the list itself while waiting for the cart-empty
            // message.
            Assert.True(Device.WaitFor(() => { lock (dialogs) return dialogs.Any(d => d.Message == "Please try again!! \nCart is empty"); }));
            Assert.True(Device.WaitFor(() => Device.Visible is DetailPage));
            // After the refusal the app is back on DetailPage with its cart id emptied.
            Assert.Equal("", Values.PSOCart_ID);
            // AnswerNext is called until it returns false, so no dialog from this fact stays open
            // for the next.
            while (Acr.UserDialogs.UserDialogs.Instance.AnswerNext()) { }
        }

        [Fact]
        public void TrackOrdersChecksTheDatesAndListsOnlyTheDealersOwnOrders()
        {
            Click(Dashboard(), Resource.Id.imgTrackOrder);
            var track = Screen<TrackOrder>();
            var today = System.DateTime.Today;
            // A From date 8 days back fails the range check. A From date of today fails the order
            // check.
            foreach (var (from, says) in new[] { (today.AddDays(-8), "Date different should not be greater then 7 days"), (today, "From date should be less than To date") })
            {
                Click(track, Resource.Id.btnFromCalender);
                var picker = ActivityHost.Dialogs.OfType<DatePickerDialog>().Single();
                // Android date pickers number months from 0, hence Month - 1.
                picker.Pick(from.Year, from.Month - 1, from.Day);
                // The picked date is shown as dd/MM/yyyy.
                Assert.Equal(from.ToString("dd/MM/yyyy"), Text(track, Resource.Id.txtFromDate));
                int toasts = Device.ToastCount;
                Click(track, Resource.Id.btnSubmit);
                Assert.True(Device.Toasted(toasts, says), says);
            }
            Click(track, Resource.Id.btnFromCalender);
            // Seven days back passes both date checks.
            ActivityHost.Dialogs.OfType<DatePickerDialog>().Single().Pick(today.AddDays(-7).Year, today.AddDays(-7).Month - 1, today.AddDays(-7).Day);
            int before = Device.ToastCount;
            Click(track, Resource.Id.btnSubmit);
            // In this mode Submit then asks for an order number.
            Assert.True(Device.Toasted(before, "Please enter order number"));
            // 0012345690 is dealer 234567's order.
            V<EditText>(track, Resource.Id.txtOrderNo).Enter("0012345690");
            before = Device.ToastCount;
            // Another dealer's order number gives an empty list and a toast.
            Assert.Empty(Search(track));
            Assert.True(Device.Toasted(before, "No records found."));

            // A From calendar closed without a pick leaves the From date alone when To is picked.
            string fromText = Text(track, Resource.Id.txtFromDate);
            Click(track, Resource.Id.btnFromCalender);
            // Dismiss runs through ActivityHost.Run like the other view calls.
            ActivityHost.Run(() => ActivityHost.Dialogs.OfType<DatePickerDialog>().Single().Dismiss());
            Click(track, Resource.Id.btnToCalender);
            var to = today.AddDays(-1);
            ActivityHost.Dialogs.OfType<DatePickerDialog>().Single().Pick(to.Year, to.Month - 1, to.Day);
            Assert.Equal(new[] { fromText, to.ToString("dd/MM/yyyy") }, new[] { Text(track, Resource.Id.txtFromDate), Text(track, Resource.Id.txtToDate) });
            // A date typed in another shape is refused with a message.
            V<EditText>(track, Resource.Id.txtFromDate).Enter(today.AddDays(-3).ToString("dd-MM-yyyy"));
            before = Device.ToastCount;
            Click(track, Resource.Id.btnSubmit);
            Assert.True(Device.Toasted(before, "Please enter dates as dd/MM/yyyy"));
        }
    }
}
