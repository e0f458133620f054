/*
 * Drives the dealer ordering screens of the Android app through its real views and checks each
 * result against the server's cart, wishlist and order endpoints. Each test signs in through Home
 * and opens Place Order, then combines small helpers: Pick chooses product and shade, Plus presses
 * a pack row's + button, Book adds the picked packs to the cart, and Checkout confirms an order
 * with a payment term. View lookups run on the UI thread through ActivityHost.Run and find Android
 * widgets by resource id inside the renderer of a Xamarin.Forms page. Open pages sit on the modal
 * stack: Wait polls its top entry, and CloseModals empties it so the next step starts from the
 * main page. The "device" collection gives every test the shared Device fixture, and xUnit does
 * not run tests of one collection in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using FenviLix.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Page = Xamarin.Forms.Page;
using Toast = Android.Widget.Toast;

namespace FenviLix.Tests
{
    /// <summary>Dealer ordering: Place Order with templates (J22), order booking, cart and checkout (J23), templates (J24), order history (J25).</summary>
    [Collection("device")]
    public class OrderingTests
    {
        /// <summary>
        /// Shared fixture from the "device" collection; the server checks go through its Hybris
        /// calls.
        /// </summary>
        readonly Device device;
        public OrderingTests(Device device) { this.device = device; }

        /// <summary>
        /// Last entry of the modal stack, read on the UI thread; null when no modal is open,
        /// because of LastOrDefault.
        /// </summary>
        static Page Top => ActivityHost.Run(() => Platform.Current.ModalStack.LastOrDefault());

        static T Wait<T>() where T : Page
        {
            // Polls until the topmost modal is a T; on timeout the message names both the expected
            // type and the type actually on top.
            Assert.True(Device.WaitFor(() => Platform.Current.ModalStack.LastOrDefault() is T), $"expected {typeof(T).Name}, saw {Top?.GetType().Name}");
            return (T)Top;
        }

        /// <summary>
        /// Pops one modal without awaiting the returned task, so callers poll with Wait for the
        /// page that should show next.
        /// </summary>
        static void Back() => ActivityHost.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync());

        /// <summary>
        /// Fails the test if the host recorded any crash, then pops modals until the stack is
        /// empty.
        /// </summary>
        static void CloseModals() => ActivityHost.Run(() => { Assert.Empty(ActivityHost.Crashes); while (Platform.Current.ModalStack.Count > 0) Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync(); });

        /// <summary>
        /// Looks up a native widget by resource id in the view tree of the page's renderer; an id
        /// outside that page yields no view.
        /// </summary>
        static T V<T>(Page page, int id) where T : Android.Views.View => ActivityHost.Run(() => Platform.GetRenderer(page).View.FindViewById<T>(id));

        static string Text(Page page, int id) => ActivityHost.Run(() => V<TextView>(page, id).Text);

        /// <summary>The texts of the list's row views, one string per row.</summary>
        static List<string> Rows(Page page, int list) => ActivityHost.Run(() =>
        {
            // Only the rows the ListView has laid out are visited (ChildCount), not every item of
            // its adapter.
            var lst = V<Android.Widget.ListView>(page, list);
            // Each row's texts are joined with single spaces in tree order; a pack row with texts
            // "20L", "3" and "120" gives "20L 3 120", and an empty third text gives "1L 0 " with
            // its trailing space.
            return Enumerable.Range(0, lst.ChildCount).Select(i => string.Join(" ", Texts(lst.GetChildAt(i)))).ToList();
        });

        /// <summary>
        /// Buttons and EditTexts derive from TextView, so their texts count as well; a ViewGroup is
        /// walked child by child in order, and any other view adds nothing.
        /// </summary>
        static IEnumerable<string> Texts(Android.Views.View v) => v is TextView t ? new[] { t.Text } :
            v is Android.Views.ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => Texts(g.GetChildAt(i))) : new string[0];

        /// <summary>
        /// The row index counts laid-out child views, the same indexes Rows returns.
        /// </summary>
        static T Child<T>(Page page, int list, int row, int id) where T : Android.Views.View =>
            ActivityHost.Run(() => V<Android.Widget.ListView>(page, list).GetChildAt(row).FindViewById<T>(id));

        static void Menu(frmMain main, string title) => ActivityHost.Run(() =>
        {
            // Reaches frmMain's menuPage member and its Menu list through Session.Field; setting
            // SelectedItem has the same effect as a tap and starts the navigation.
            var menu = Session.Field<Xamarin.Forms.ListView>(Session.Field<object>(main, "menuPage"), "Menu");
            // First throws when no menu entry has exactly that title.
            menu.SelectedItem = ((IEnumerable<MenuCategory>)menu.ItemsSource).First(m => m.Title == title);
        });

        /// <summary>Signs in, waits for the dealer data, and opens a menu entry from home.</summary>
        frmMain Home(string user, string password)
        {
            var main = Session.SignIn(device, user, password);
            // Clears any modal left open, so Place Order and the other pages open from the main
            // page.
            CloseModals();
            // Up to 30 seconds for Values.isParentSisterLoaded, which the ordering pages need
            // before they can load.
            Assert.True(Device.WaitFor(() => Values.isParentSisterLoaded, 30000));
            return main;
        }

        /// <summary>Opens Place Order and waits for the booking page to load its masters.</summary>
        static OrderMainPage PlaceOrder(frmMain main)
        {
            Menu(main, "Place Order");
            var om = Wait<OrderMainPage>();
            // The booking page counts as ready once the product box has an adapter and
            // Values.IsOrderPageOpen has gone back to false.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(om.Detail, Resource.Id.txtProduct).Adapter != null && !Values.IsOrderPageOpen, 30000));
            return om;
        }

        /// <summary>Picks product and shade and waits for the packs of the list.</summary>
        static void Pick(Page page, int product, int shade, int list, string productText, string shadeText)
        {
            V<AutoCompleteTextView>(page, product).ChooseItem(productText);
            var sh = V<AutoCompleteTextView>(page, shade);
            // The shade box gets its items only after a product is chosen, so it must have a
            // filled adapter before a shade can be picked.
            Assert.True(Device.WaitFor(() => sh.Adapter != null && sh.Adapter.Count > 0));
            sh.ChooseItem(shadeText);
            // Choosing a shade loads the pack rows; Plus and Rows need them laid out.
            Assert.True(Device.WaitFor(() => V<Android.Widget.ListView>(page, list).ChildCount > 0), "no packs");
        }

        /// <summary>Presses + on the pack row with that size, the given number of times.</summary>
        static void Plus(Page page, int list, string pack, int times)
        {
            // Matching on the size plus a space keeps "1L" from matching the "10L" row; an absent
            // size gives -1.
            int row = Rows(page, list).FindIndex(r => r.StartsWith(pack + " "));
            // Each press adds a step that depends on the pack: two presses on 4L show 8, while
            // three presses on 20L show 3.
            for (int i = 0; i < times; i++) Child<ImageButton>(page, list, row, Resource.Id.btnPlus).PerformClick();
        }

        /// <summary>Books packs of one product and shade on the order page and adds them to the cart.</summary>
        static void Book(OrderMainPage om, string product, string shade, params (string pack, int plus)[] lines)
        {
            Pick(om.Detail, Resource.Id.txtProduct, Resource.Id.txtShade, Resource.Id.lstPacks, product, shade);
            foreach (var (pack, plus) in lines) Plus(om.Detail, Resource.Id.lstPacks, pack, plus);
            // Toasts are counted before the click, so Toasted only accepts a toast raised after
            // it.
            int toasts = Device.ToastCount;
            V<Button>(om.Detail, Resource.Id.btnAddtoCart).PerformClick();
            Assert.True(Device.Toasted(toasts, "Added to cart"));
        }

        /// <summary>Opens the cart from the booking page and places the order with the chosen payment term; returns the confirmation page.</summary>
        static OrderConfirmationPage Checkout(OrderMainPage om, int term)
        {
            V<Button>(om.Detail, Resource.Id.btnViewCart).PerformClick();
            var cart = Wait<OrderCartPage>();
            // The cart is usable once the payment-term spinner has an adapter and the cart rows
            // have been laid out.
            Assert.True(Device.WaitFor(() => V<Spinner>(cart, Resource.Id.payTermSpinner).Adapter != null && Rows(cart, Resource.Id.lstCart).Count > 0, 30000));
            // term is the spinner position, not a term code; position 1 comes out as "Z000" on the
            // confirmation.
            V<Spinner>(cart, Resource.Id.payTermSpinner).SetSelection(term);
            // Lets the spinner's selection handler run before the order is created, so the chosen
            // term is the one sent.
            ActivityHost.WaitForIdle();
            V<Button>(cart, Resource.Id.btnCreateOrder).PerformClick();
            var alert = Platform.WaitForAlert();
            Assert.Equal("Are you sure you want to place this order?", alert.Message);
            alert.Answer(true);
            return Wait<OrderConfirmationPage>();
        }

        /// <summary>
        /// Reads the signed-in dealer's server cart (user id is the dealer code plus "_01", cart id
        /// from Values.Cart_ID). Hyphens are removed from the codes so the keys match the codes
        /// shown in the rows, and ToDictionary throws if a code appears twice.
        /// </summary>
        Dictionary<string, int> ServerCart(string dealer) =>
            device.Hybris($"cops/users/{dealer}_01/carts/{Values.Cart_ID}")["entries"].AsArray().ToDictionary(e => ((string)e["baseShadePackCode"]).Replace("-", ""), e => (int)e["quantity"]);

        [Fact]
        public void PlaceOrderListsTheTemplatesAndOpensTheirPages()
        {
            var om = PlaceOrder(Home("123456", "pass@123"));
            // Master is cast on the UI thread; its BindingContext holds the template list.
            var master = ActivityHost.Run(() => (OrderMasterP)om.Master);
            // The seeded "Monthly" template shows up once the view model has loaded its templates.
            Assert.True(Device.WaitFor(() => ((OrderBookingViewModel)master.BindingContext).Templates.Any(t => t.TemplateName == "Monthly")));
            // The first two Labels in the master's tree are the dealer's name and code.
            Assert.Equal(new[] { "Sample Paints", "0000123456" }, ActivityHost.Run(() => Device.All(master).OfType<Xamarin.Forms.Label>().Take(2).Select(l => l.Text).ToArray()));

            // Selecting the template through the private lstTemplates list has the effect of a tap
            // and opens its lines in the cart.
            ActivityHost.Run(() => Session.Field<Xamarin.Forms.ListView>(master, "lstTemplates").SelectedItem =
                ((OrderBookingViewModel)master.BindingContext).Templates.First(t => t.TemplateName == "Monthly"));
            var cart = Wait<OrderCartPage>();
            Assert.True(Device.WaitFor(() => Rows(cart, Resource.Id.lstCart).Count == 2, 30000));
            // The cart holds the two seeded template lines, each row being code, description, pack
            // and quantity.
            Assert.Equal(new[] { "0012Q521320 EXT EMULSION IVORY 4L 8 4L 8", "0057Q554210 INT EMULSION MINT GREEN 1L 12 1L 12" }, Rows(cart, Resource.Id.lstCart));
            Back();

            // Each side-menu button opens its page as a modal, which is popped again before the
            // next button.
            ActivityHost.Run(() => master.BtnCreateTemplate.SendClicked());
            Wait<AddTemplatePage>();
            Back();
            ActivityHost.Run(() => master.BtnOrderHistory.SendClicked());
            Wait<OrderHistoryPage>();
            CloseModals();
        }

        [Fact]
        public void OrderBookingAddsPacksToTheServerCart()
        {
            var main = Home("234567", "demo@123");
            var landing = PlaceOrder(main).Detail;
            Pick(landing, Resource.Id.txtProduct, Resource.Id.txtShade, Resource.Id.lstPacks, "0057 INT EMULSION", "7204 BWHITE");
            // Before any press every pack shows 0; only the 20L row has an in-bill offer, shown as
            // "120".
            Assert.Equal(new[] { "1L 0 ", "4L 0 ", "20L 0 120" }, Rows(landing, Resource.Id.lstPacks));
            // The offer layout sits in the third laid-out row, the 20L one.
            Child<LinearLayout>(landing, Resource.Id.lstPacks, 2, Resource.Id.lytOffer).PerformClick();
            // The newest dialog the host has seen is the one the tap just opened.
            var offer = (Android.Support.V7.App.AlertDialog)ActivityHost.Dialogs.Last();
            Assert.Equal("InBill Scheme Detail", offer.Title);
            Assert.Contains("120 per 40 L/Kg", Texts(offer.View));
            ActivityHost.Run(() => offer.Dismiss());

            Plus(landing, Resource.Id.lstPacks, "4L", 2);
            Plus(landing, Resource.Id.lstPacks, "20L", 3);
            Assert.Equal(new[] { "1L 0 ", "4L 8 ", "20L 3 120" }, Rows(landing, Resource.Id.lstPacks));
            // The cart may already hold these packs from earlier tests, so the check compares
            // before and after.
            var before = ServerCart("0000234567");
            int toasts = Device.ToastCount;
            V<Button>(landing, Resource.Id.btnAddtoCart).PerformClick();
            Assert.True(Device.Toasted(toasts, "Added to cart"));
            var after = ServerCart("0000234567");
            // A pack missing from the cart counts as 0 before, so the cart must gain exactly the 8
            // and 3 shown in the rows.
            Assert.Equal(before.GetValueOrDefault("00577204320") + 8, after["00577204320"]);
            Assert.Equal(before.GetValueOrDefault("00577204520") + 3, after["00577204520"]);
            // After a successful add the pack list is emptied.
            Assert.Empty(Rows(landing, Resource.Id.lstPacks));

            V<ImageView>(landing, Resource.Id.btnIBScheme).PerformClick();
            // File name of the image in the page's report toolbar nav button.
            string Nav(Page page) => ActivityHost.Run(() => ((Xamarin.Forms.FileImageSource)Device.Find<ReportToolBar>(page).imgNav.Source).File);
            // Opened from the booking page, the scheme page is a modal and shows a back icon.
            Assert.Equal("back.png", Nav(Wait<InBillSchemePage>()));
            CloseModals();
            // The menu's own In-Bill Schemes page keeps its menu button after the booking's modal one.
            Assert.Equal("menu.png", Nav(ReportsTests.Open(main, "IN-BILL SCHEMES")));
        }

        [Fact]
        public void CartCheckoutPlacesTheOrderAndShowsItsConfirmation()
        {
            var main = Home("234567", "demo@123");
            var om = PlaceOrder(main);
            // Books two presses of 1L and one of 10L, then reopens the cart from the side menu
            // rather than the booking page.
            Book(om, "0012 EXT EMULSION", "Q521 IVORY", ("1L", 2), ("10L", 1));
            CloseModals();
            Menu(main, "View Cart");
            var cart = Wait<OrderCartPage>();
            // The cart loads from the server, so the 1L line gets up to 30 seconds to appear.
            Assert.True(Device.WaitFor(() => Rows(cart, Resource.Id.lstCart).Any(r => r.StartsWith("0012Q521210 ")), 30000));
            Assert.Contains(Rows(cart, Resource.Id.lstCart), r => r.StartsWith("0012Q521420 "));
            int row = Rows(cart, Resource.Id.lstCart).FindIndex(r => r.StartsWith("0012Q521210 "));
            // The current quantity is read first because the cart may hold this pack from earlier
            // runs.
            int qty = int.Parse(Child<EditText>(cart, Resource.Id.lstCart, row, Resource.Id.edtConfQnty).Text);
            Child<ImageButton>(cart, Resource.Id.lstCart, row, Resource.Id.btnPlus).PerformClick();
            // Pressing + in the cart adds 6 to the pack and saves it at once, as the server cart
            // shows.
            Assert.True(Device.WaitFor(() => ServerCart("0000234567")["0012Q521210"] == qty + 6));
            Assert.Equal((qty + 6).ToString(), Child<EditText>(cart, Resource.Id.lstCart, row, Resource.Id.edtConfQnty).Text);
            // The first token of each row is its material code; the list is kept in screen order
            // for the confirmation.
            var lines = Rows(cart, Resource.Id.lstCart).Select(r => r.Split(' ')[0]).ToList();
            CloseModals();

            // Checkout starts from a newly opened Place Order page, as the cart taken from the
            // menu was closed.
            var confirmation = Checkout(PlaceOrder(main), 1);
            string numbers = Text(confirmation, Resource.Id.txtOrderNo);
            // The order number line holds exactly ten digits.
            Assert.Matches(@"^Order No\. : \d{10}$", numbers);
            Assert.Equal("Payment Term : Z000", Text(confirmation, Resource.Id.txtPaymentTerm));
            Assert.Equal(lines, Rows(confirmation, Resource.Id.list).Select(r => r.Split(' ')[0]).ToList());
            // Placing the order empties the server cart.
            Assert.Empty(ServerCart("0000234567"));
            // Substring(12) drops the 12 characters of "Order No. : " and leaves the bare number
            // to query the order.
            var order = device.Hybris($"apc/dpservice/getOrderDetails?orderNo={numbers.Substring(12)}&dealerCode=0000234567&forApproval=false")["orderDetails"]["entries"].AsArray();
            // The codes are compared sorted, since the server does not have to return lines in
            // screen order.
            Assert.Equal(lines.OrderBy(l => l), order.Select(e => (string)e["materialCode"]).OrderBy(l => l));
            Assert.All(order, e => Assert.Equal("Z000", (string)e["paymentTerm"]));
            // Going back from the confirmation clears Values.Cart_ID and leaves that page.
            ActivityHost.Run(() => confirmation.SendBackButtonPressed());
            Assert.Equal("", Values.Cart_ID);
            Assert.False(Top is OrderConfirmationPage);
            CloseModals();
        }

        /// <summary>The row view of a template in Place Order's side menu.</summary>
        static TemplateList_Item TemplateRow(OrderMasterP master, string name) => ActivityHost.Run(() =>
        {
            // lstTemplates is a private member of the master page, reached through Session.Field.
            var lst = Session.Field<Xamarin.Forms.ListView>(master, "lstTemplates");
            var items = ((OrderBookingViewModel)master.BindingContext).Templates;
            // The template's index in the view model is used as its index in TemplatedItems, so
            // both lists must be in the same order.
            int i = items.IndexOf(items.First(t => t.TemplateName == name));
            return (TemplateList_Item)((Xamarin.Forms.ViewCell)lst.TemplatedItems[i]).View;
        });

        /// <summary>
        /// Reads the view model off the UI thread, which lets it be polled inside WaitFor.
        /// </summary>
        static bool Listed(OrderMasterP master, string name) => ((OrderBookingViewModel)master.BindingContext).Templates.Any(t => t.TemplateName == name);

        /// <summary>On AddTemplatePage: picks the packs, adds them and waits for the toast.</summary>
        static void AddPacks(AddTemplatePage page, string product, string shade, string pack, int plus, string toast)
        {
            // The product box gets its adapter only after the page has loaded its masters.
            Assert.True(Device.WaitFor(() => V<AutoCompleteTextView>(page, Resource.Id.autoditingProducts).Adapter != null, 30000));
            Pick(page, Resource.Id.autoditingProducts, Resource.Id.autoditingShades, Resource.Id.list, product, shade);
            Plus(page, Resource.Id.list, pack, plus);
            int toasts = Device.ToastCount;
            V<Button>(page, Resource.Id.btnAddToCart).PerformClick();
            // The expected toast tells the cases apart: "Saving to Template" for a new template,
            // "Added to Template" when packs go into an existing one.
            Assert.True(Device.Toasted(toasts, toast));
        }

        Dictionary<string, int> ServerTemplate(string dealer, string name)
        {
            // Finds the dealer's wishlist whose name matches exactly; with no such list the id is
            // null.
            var id = (string)device.Hybris($"cops/users/{dealer}_01/wishlists")["wishList"].AsArray().FirstOrDefault(w => (string)w["wishListName"] == name)?["wishListID"];
            // Returns null when no list has that name; quantities come back as strings and are
            // parsed to int.
            return id == null ? null : device.Hybris($"cops/users/{dealer}_01/wishlists/{id}")["productList"].AsArray().ToDictionary(p => (string)p["productCode"], p => int.Parse((string)p["quantity"]));
        }

        [Fact]
        public void TemplatesAreBuiltSavedExtendedAndDeleted()
        {
            var om = PlaceOrder(Home("123456", "pass@123"));
            var master = ActivityHost.Run(() => (OrderMasterP)om.Master);
            ActivityHost.Run(() => master.BtnCreateTemplate.SendClicked());
            var add = Wait<AddTemplatePage>();
            // One press on 500ML stores 12 on the server, as the saved-template check shows.
            AddPacks(add, "0031 ENAMEL GLOSS", "7204 BWHITE", "500ML", 1, "Saving to Template");
            V<Button>(add, Resource.Id.btnViewCart).PerformClick();
            var save = Wait<SaveTemplatePage>();
            Assert.Equal(new[] { "00317204110" }, Rows(save, Resource.Id.list).Select(r => r.Split(' ')[0]));
            V<EditText>(save, Resource.Id.edtTemplateName).Enter("Weekly");
            int toasts = Device.ToastCount;
            V<Button>(save, Resource.Id.btnSaveTemplate).PerformClick();
            Assert.True(Device.Toasted(toasts, "Template saved"));
            // Saving returns to the booking page, and the side menu then lists the new name.
            Assert.True(Device.WaitFor(() => Top is OrderMainPage && Listed(master, "Weekly")));
            Assert.Equal(new Dictionary<string, int> { ["00317204110"] = 12 }, ServerTemplate("0000123456", "Weekly"));

            // The edit image of the template's row opens its lines on the save page with the name
            // filled in.
            Device.Tap(Session.Field<Xamarin.Forms.Image>(TemplateRow(master, "Weekly"), "imgEdit"));
            save = Wait<SaveTemplatePage>();
            Assert.True(Device.WaitFor(() => Rows(save, Resource.Id.list).Count == 1));
            Assert.Equal("Weekly", Text(save, Resource.Id.edtTemplateName));
            V<Button>(save, Resource.Id.btnAdd).PerformClick();
            add = Wait<AddTemplatePage>();
            AddPacks(add, "0012 EXT EMULSION", "Q477 SKYBLUE", "4L", 1, "Added to Template");
            // Adding packs to an existing template updates the server right away, before the save
            // button is pressed.
            Assert.Equal(new Dictionary<string, int> { ["00317204110"] = 12, ["0012Q477320"] = 4 }, ServerTemplate("0000123456", "Weekly"));
            V<Button>(add, Resource.Id.btnViewCart).PerformClick();
            save = Wait<SaveTemplatePage>();
            Assert.True(Device.WaitFor(() => Rows(save, Resource.Id.list).Count == 2));
            V<Button>(save, Resource.Id.btnSaveTemplate).PerformClick();
            Assert.True(Device.WaitFor(() => Top is OrderMainPage));

            // Deletion asks first and, once confirmed, drops the template both from the side menu
            // and from the server.
            Device.Tap(Session.Field<Xamarin.Forms.Image>(TemplateRow(master, "Weekly"), "imgDelete"));
            var alert = Platform.WaitForAlert();
            Assert.Equal("Do you want to delete Weekly?", alert.Message);
            alert.Answer(true);
            Assert.True(Device.WaitFor(() => !Listed(master, "Weekly")));
            Assert.Null(ServerTemplate("0000123456", "Weekly"));
            CloseModals();
        }

        [Fact]
        public void OrderHistoryListsPlacedLinesAndReordersThem()
        {
            var main = Home("234567", "demo@123");
            var om = PlaceOrder(main);
            // One press on 1L and three on 4L are booked and ordered, so the history has at least
            // these two lines.
            Pick(om.Detail, Resource.Id.txtProduct, Resource.Id.txtShade, Resource.Id.lstPacks, "0057 INT EMULSION", "Q554 MINT");
            Plus(om.Detail, Resource.Id.lstPacks, "1L", 1);
            Plus(om.Detail, Resource.Id.lstPacks, "4L", 3);
            int toasts = Device.ToastCount;
            V<Button>(om.Detail, Resource.Id.btnAddtoCart).PerformClick();
            Assert.True(Device.Toasted(toasts, "Added to cart"));
            // Position 0 of the payment-term spinner.
            var confirmation = Checkout(om, 0);
            ActivityHost.Run(() => confirmation.SendBackButtonPressed());

            var master = ActivityHost.Run(() => (OrderMasterP)om.Master);
            ActivityHost.Run(() => master.BtnOrderHistory.SendClicked());
            var history = Wait<OrderHistoryPage>();
            Assert.True(Rows(history, Resource.Id.listHistory).Count >= 2);
            // The search "q554" keeps both lines of the shade written "Q554", so the filter
            // ignores case.
            V<EditText>(history, Resource.Id.input_searchHistory).Enter("q554");
            Assert.Equal(new[] { "0057Q554210", "0057Q554320" }, Rows(history, Resource.Id.listHistory).Select(r => r.Split(' ')[0]).OrderBy(c => c));

            V<ImageButton>(history, Resource.Id.ibtn_sortHistory).PerformClick();
            var sort = (Android.Support.V7.App.AlertDialog)ActivityHost.Dialogs.Last();
            // OK in the sort dialog orders the rows by quantity, ascending.
            ActivityHost.Run(() => sort.View.FindViewById<Button>(Resource.Id.popup_okButton).PerformClick());
            int n = Rows(history, Resource.Id.listHistory).Count;
            // Quantities are read from the laid-out rows only, as Rows counts them.
            var qtys = Enumerable.Range(0, n).Select(i => double.Parse(Child<TextView>(history, Resource.Id.listHistory, i, Resource.Id.txt_cart_qty).Text)).ToList();
            Assert.Equal(qtys.OrderBy(q => q), qtys);
            Assert.False(sort.IsShowing);

            // Reorders the 4L line straight from its history row.
            int row = Rows(history, Resource.Id.listHistory).FindIndex(r => r.StartsWith("0057Q554320 "));
            toasts = Device.ToastCount;
            Child<Button>(history, Resource.Id.listHistory, row, Resource.Id.btnAddtoCart).PerformClick();
            Assert.True(Device.Toasted(toasts, "Added to cart..."));
            // The cart was emptied by the checkout above, so it now holds exactly the reordered
            // 12.
            Assert.Equal(12, ServerCart("0000234567")["0057Q554320"]);
            // This button opens the cart page from the history page.
            V<Button>(history, Resource.Id.btn_ongoing).PerformClick();
            var cart = Wait<OrderCartPage>();
            Assert.True(Device.WaitFor(() => Rows(cart, Resource.Id.lstCart).Any(r => r.StartsWith("0057Q554320 ")), 30000));
            CloseModals();
        }

        [Fact]
        public void ZeroQuantitiesAndAnEmptyCartAreRefused()
        {
            var main = Home("234567", "demo@123");
            var om = PlaceOrder(main);
            // One 10L line is booked first so that the cart is not empty.
            Book(om, "0012 EXT EMULSION", "7204 BWHITE", ("10L", 1));
            // Picking the same product and shade again loads fresh rows with every quantity at 0.
            Pick(om.Detail, Resource.Id.txtProduct, Resource.Id.txtShade, Resource.Id.lstPacks, "0012 EXT EMULSION", "7204 BWHITE");
            var before = ServerCart("0000234567");
            int toasts = Device.ToastCount;
            V<Button>(om.Detail, Resource.Id.btnAddtoCart).PerformClick();
            Assert.True(Device.Toasted(toasts, Strings.NO_PRODUCT_MSG));
            // A refused add leaves the server cart unchanged.
            Assert.Equal(before, ServerCart("0000234567"));

            V<Button>(om.Detail, Resource.Id.btnViewCart).PerformClick();
            var cart = Wait<OrderCartPage>();
            Assert.True(Device.WaitFor(() => V<Spinner>(cart, Resource.Id.payTermSpinner).Adapter != null, 30000));
            // The cart shows one row per server entry.
            Assert.True(Device.WaitFor(() => Rows(cart, Resource.Id.lstCart).Count == before.Count));
            V<Button>(cart, Resource.Id.btnClearCart).PerformClick();
            var alert = Platform.WaitForAlert();
            Assert.Equal("Do you want to clear cart?", alert.Message);
            alert.Answer(true);
            Assert.True(Device.WaitFor(() => V<Android.Widget.ListView>(cart, Resource.Id.lstCart).Adapter.Count == 0)); // the list lays out its rows after the cleared list is bound
            // Clearing the cart also empties it on the server.
            Assert.Empty(ServerCart("0000234567"));
            toasts = Device.ToastCount;
            V<Button>(cart, Resource.Id.btnCreateOrder).PerformClick();
            Assert.True(Device.Toasted(toasts, "Please add items to cart!"));
            // With no items, Create Order only toasts: no confirmation alert appears within 500 ms
            // and the cart page stays on top.
            Assert.Null(Platform.WaitForAlert(500));
            Assert.True(Top is OrderCartPage);
            CloseModals();
        }

        [Fact]
        public void ATemplateNameInUseIsRefused()
        {
            var om = PlaceOrder(Home("123456", "pass@123"));
            // The same flow as a new template, this time under a name that already exists.
            ActivityHost.Run(() => ((OrderMasterP)om.Master).BtnCreateTemplate.SendClicked());
            var add = Wait<AddTemplatePage>();
            AddPacks(add, "0057 INT EMULSION", "7204 BWHITE", "20L", 2, "Saving to Template");
            V<Button>(add, Resource.Id.btnViewCart).PerformClick();
            var save = Wait<SaveTemplatePage>();
            // The name is entered in lower case while the seeded template is "Monthly", so the
            // name check ignores case.
            V<EditText>(save, Resource.Id.edtTemplateName).Enter("monthly");
            int toasts = Device.ToastCount;
            V<Button>(save, Resource.Id.btnSaveTemplate).PerformClick();
            Assert.True(Device.Toasted(toasts, "A template with this name exists"));
            // A refused save leaves the save page open.
            Assert.True(Top is SaveTemplatePage);
            // The existing template keeps its seeded lines, and the packs just added do not reach
            // it.
            Assert.Equal(new Dictionary<string, int> { ["0012Q521320"] = 8, ["0057Q554210"] = 12 }, ServerTemplate("0000123456", "Monthly"));
            CloseModals();
        }
    }
}
