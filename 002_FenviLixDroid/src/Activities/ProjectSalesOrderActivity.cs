/*
 * Runs an Android project-sales order screen inside a Xamarin.Forms page. The user picks an order
 * type with radio buttons, then a product and a shade or key from auto-complete fields, then
 * enters pack quantities that are sent to a server-side cart. The mode is held in the shared
 * DealerInfo.OrderType ("R", "SS" or "DS"), and the product, shade and add-to-cart handlers branch
 * on it. Lists come from OCCServices, are cached in SQLite tables by delete-then-insert, and are
 * bound to ArrayAdapters whose display strings are later matched back to the model objects.
 * OnElementChanged builds the view, wires the handlers and starts Init. Adding to the cart gets or
 * creates a cart id, checks the existing cart's stpCode, and then either adds at once or clears
 * and re-adds after the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using SQLite;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using FenviLix.Droid.Adapters;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;

using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using RadioButton = Android.Widget.RadioButton;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace FenviLix.Droid.Activities
{
    /// <summary>
    /// Derives from PageRenderer, so Xamarin.Forms creates it for a page. It adds an inflated
    /// Android layout as its own child view and sizes that view by hand in OnLayout.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("CAED798B-09FC-4D3E-AE80-025208C83575")]
    [Activity(Label = "ProjectSalesOrderActivity")]
    public class ProjectSalesOrderActivity : PageRenderer
    {
        private AutoCompleteTextView txtShade;
        private AutoCompleteTextView txtProduct;

        private LinearLayout linearLayoutHeader;
        private ListView lstPacks;
        private View orderView;
        private Button btnViewCart;
        private Button btnAddtoCart;
        private Button btnClearCart;
        private Button packPkr;
        private Toolbar toolbar;

        private List<CartItem> items;
        /// <summary>
        /// Replaced by each pack lookup in TxtShade_ItemClick and reset to a new empty list by
        /// Clear, including after a lookup that returns nothing. BtnAddtoCart_Click reads the
        /// QUANTITY values that the pack adapter collects here.
        /// </summary>
        private List<Pack> packs = new List<Pack>();
        private List<String> mastershades;
        /// <summary>
        /// Filled only by getSKUDetails, either from the local ProductShadeMaster table or from
        /// IFetchData.
        /// </summary>
        private List<ProductShadeMaster> masters;
        /// <summary>
        /// Direct SKU product list. Init fills it from the server, and getReadyData rebinds it
        /// without fetching again. TxtProduct_ItemClick maps the tapped text back to an entry here
        /// through ToString.
        /// </summary>
        private List<Product> products;
        /// <summary>
        /// Shades for the selected Direct SKU product. TxtProduct_ItemClick refills it, and
        /// TxtShade_ItemClick matches the tapped text against it.
        /// </summary>
        private List<Shade> shades;
        private string dummyShade = string.Empty;
        private string dealerCode = string.Empty;
        private List<PSOCartItems> cartItems;
        private bool IsOrderPage = true;

        /// <summary>
        /// SelectOrderType tells these three buttons apart only by their Text, so their labels in
        /// the layout must match the strings compared there.
        /// </summary>
        private RadioButton dSKU;
        private RadioButton spectraShade;
        private RadioButton designerShade;

        private DatabaseService dbService;
        /// <summary>
        /// ItemLst carries the new packs to add. ItemLst1 rebuilds the entries already in the
        /// server cart when that cart must be cleared first. Both are recreated on every
        /// add-to-cart tap.
        /// </summary>
        List<Items> ItemLst;
        List<Items> ItemLst1;

        /// <summary>
        /// Set from Context in OnElementChanged and used without a null check, so the hosting
        /// context must be an AppCompatActivity.
        /// </summary>
        AppCompatActivity activity = null;

        /// <summary>
        /// One connection taken from the platform ISQLite service in the constructor. Every cache
        /// write in this class goes through it.
        /// </summary>
        private SQLiteConnection db;

        /// <summary>
        /// obj is the pending add-to-cart payload. ClearCartAsync reads this field after a clear
        /// instead of its parameter, so obj must be fully built before ClearCartAsync runs.
        /// </summary>
        private PSOCartItems obj = null;
        private PSOCartItems obj1 = null;

        /// <summary>
        /// Selection state shared between handlers. productCode is set by a product tap in any
        /// mode, shadeCode only by a Direct SKU shade tap, and keyCode only by a Spectra or
        /// Designer shade tap. Clear and mode switches reset none of them, so getPSPacks and the
        /// cart payload get whatever value was set last.
        /// </summary>
        string productCode;
        string shadeCode;
        string keyCode;
        int updateCart;

        /// <summary>
        /// Used by both Spectra Shade and Designer Shade modes. SelectOrderType clears both lists
        /// when either of those modes is chosen.
        /// </summary>
        private List<SpectraProd> spectra_prod = new List<SpectraProd>();
        private List<SpectraShade> spectra_shade = new List<SpectraShade>();

        public ProjectSalesOrderActivity()
        {
            dbService = new DatabaseService();
            db = DependencyService.Get<ISQLite>().GetConnection();
        }

        /// <summary>
        /// The order of the steps matters. SetupUserInterface must look up the views before
        /// SetupEventHandlers subscribes to them, and Init uses txtProduct and txtShade, so it runs
        /// last. Init's Task is not awaited, so this method returns while the product list may
        /// still be loading.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            // Cast the current Android context object to type AppCompatActivity,
            // which we need to load the toolbar.
            activity = this.Context as AppCompatActivity;

            // Inflated with no parent. AddView below attaches the result, and OnLayout gives it
            // its size and position.
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.ProjectSalesOrderLayout, null, false);

            // Load the toolbar from the inflated layout
            toolbar = orderView.FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            // With the support action bar set from this toolbar, the Up arrow shows this drawable.
            toolbar.SetNavigationIcon(FenviLix.Droid.Resource.Drawable.back_icon);

            // Sets the Android ActionBar from the value in the Toolbar.
            activity.SetSupportActionBar(toolbar);

            // Shows the Up button
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            SetupUserInterface();
            SetupEventHandlers();

            // Adds the inflated view as a child of the renderer. OnLayout then measures it and
            // places it at the renderer's full size.
            AddView(orderView);

            Init();
        }

        /// <summary>
        /// Loads the Direct SKU product list at start-up. The product tap handler is attached
        /// before the connectivity check, so it is wired even offline. When online, the server
        /// products replace the Product table, are reduced to one per code, and feed the product
        /// adapter. The touch and text handlers below are attached only after a successful load.
        /// </summary>
        private async Task Init()
        {
            cartItems = new List<PSOCartItems>();
            products = new List<Product>();
            shades = new List<Shade>();
            txtProduct.ItemClick += TxtProduct_ItemClick;
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return;
            }
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            var productList = await OCCServices.getProductList();
            if (productList == null || productList.Count == 0)
            {
                DialogService.Toast(Strings.SS_ERROR_MSG);
                DialogService.HideLoading();
                return;
            }
            foreach (var item in productList)
            {
                products.Add(new Product() { code = item.code, name = item.name });
            }
            // Delete-then-insert: the Product table holds exactly the latest server list.
            // InsertAll with true runs the inserts in one transaction.
            db.DeleteAll<Product>();
            db.InsertAll(products, true);
            // Keeps the first product for each code. For example, codes A, B, A become A and B,
            // with the first A kept.
            var distinctProducts = products.GroupBy(p => p.code)
                                      .Select(g => g.First())
                                      .ToList();
            // The dropdown shows Product.ToString(). TxtProduct_ItemClick compares against the
            // same string, so any change to ToString must keep the two in step.
            var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
            txtProduct.Adapter = productAdapter;

            DialogService.HideLoading();
            DialogService.HideLoading();
            // When the finger lifts, a tap counts as a tap on the right-hand icon if RawX is at
            // least Right minus that icon's width. For example, with Right 1000 and a 48-pixel
            // icon, RawX 952 or more opens the dropdown. Index 2 of GetCompoundDrawables is the
            // right drawable, so the field needs one set in the layout.
            txtProduct.Touch += delegate (object sender, TouchEventArgs args) {
                int touchPozX = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    touchPozX = txtProduct.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= (txtProduct.Right - touchPozX))
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
            // Only an empty product text acts: it empties the shade text and gives the shade field
            // an empty adapter, so no shade from the old product can be picked.
            txtProduct.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs args) {
                if (args.Text.Any())
                    return;
                txtShade.Text = "";
                txtShade.Adapter = new ArrayAdapter<string>(base.Context, Android.Resource.Layout.SimpleDropDownItem1Line, new List<string>());
            };

            // Same right-icon hit test as for the product field, here opening the shade dropdown.
            txtShade.Touch += delegate (object sender, TouchEventArgs args) {
                int touchPozX = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    touchPozX = txtShade.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= (txtShade.Right - touchPozX))
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
        }

        /// <summary>
        /// For each of products, shades and masters, uses the local table when it has rows and
        /// otherwise fetches through IFetchData and inserts the result. A null fetch leaves that
        /// list null and writes nothing to the table.
        /// </summary>
        public async Task getSKUDetails()
        {
            DialogService.ShowLoading("Fetching SKU Master");

            cartItems = new List<PSOCartItems>();
            products = new List<Product>();
            var products_exist = db.Table<Product>();
            if (products_exist.Count() <= 0)
            {
                products = DependencyService.Get<IFetchData>().getProducts();
                if (products != null)
                {
                    db.InsertAll(products, true);
                }
            }
            else
            {
                products = products_exist.ToList();
            }

            shades = new List<Shade>();
            var shades_exist = db.Table<Shade>();
            if (shades_exist.Count() <= 0)
            {
                shades = DependencyService.Get<IFetchData>().getShades();
                if (shades != null)
                {
                    db.InsertAll(shades, true);
                }
            }
            else
            {
                shades = shades_exist.ToList();
            }

            masters = new List<ProductShadeMaster>();
            var master_exist = db.Table<ProductShadeMaster>();
            if (master_exist.Count() <= 0)
            {
                masters = DependencyService.Get<IFetchData>().getMasters();
                if (masters != null)
                {
                    DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
                    db.InsertAll(masters, true);
                }
            }
            else
            {
                masters = master_exist.ToList();
            }

            DealerInfo.LastSyncDate = DependencyService.Get<ILoginInterface>().getLastSyncDate();

            DialogService.HideLoading();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Measures the inflated view with EXACTLY specs equal to the renderer's own size, then
        /// places it at the origin. For example, l=0, r=1080, t=0, b=1920 gives a 1080×1920 child
        /// at (0,0).
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {

            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        private void PopulatePicker()
        {

        }

        /// <summary>
        /// The view ids must exist in ProjectSalesOrderLayout. FindViewById returns null for a
        /// missing id, and SetupEventHandlers would then fail on it.
        /// </summary>
        private void SetupUserInterface()
        {
            txtShade = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtShade);
            lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstPacks);
            txtProduct = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtProduct);
            packPkr = orderView.FindViewById<Button>(Resource.Id.packPkr);
            btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
            btnViewCart = orderView.FindViewById<Button>(Resource.Id.viewCart);
            btnAddtoCart = orderView.FindViewById<Button>(Resource.Id.addtoCart);

            dSKU = orderView.FindViewById<RadioButton>(Resource.Id.rdProdOrdH);
            spectraShade = orderView.FindViewById<RadioButton>(Resource.Id.rdProdOrdT);
            designerShade = orderView.FindViewById<RadioButton>(Resource.Id.rdProdOrdP);

            // Starts in Direct SKU mode. DealerInfo.OrderType is shared state that the product,
            // shade and add-to-cart handlers read.
            DealerInfo.OrderType = "R";
            // lstPacks has no adapter yet, so this returns at once without changing the height.
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// All three radio buttons share SelectOrderType, which tells them apart by their Text.
        /// </summary>
        private void SetupEventHandlers()
        {
            btnClearCart.Click += BtnClearCart_Click;
            btnAddtoCart.Click += BtnAddtoCart_Click;
            btnViewCart.Click += BtnViewCart_Click;
            dSKU.Click += SelectOrderType;
            spectraShade.Click += SelectOrderType;
            designerShade.Click += SelectOrderType;
        }
        /// <summary>
        /// Direct SKU setup without a network call. It rebinds the product adapter from the
        /// products list already in memory, which is empty if Init never loaded it, and then
        /// attaches the same touch and text handlers that Init attaches.
        /// </summary>
        private async void getReadyData()
        {
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            var distinctProducts = products.GroupBy(p => p.code)
                                           .Select(g => g.First())
                                           .ToList();
            var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
            txtProduct.Adapter = productAdapter;
            DialogService.HideLoading();
            txtProduct.Touch += delegate (object sender, TouchEventArgs args) {
                int touchPozX = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    touchPozX = txtProduct.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= (txtProduct.Right - touchPozX))
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
            txtProduct.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs args) {
                if (args.Text.Any())
                    return;
                txtShade.Text = "";
                txtShade.Adapter = new ArrayAdapter<string>(base.Context, Android.Resource.Layout.SimpleDropDownItem1Line, new List<string>());
            };

            txtShade.Touch += delegate (object sender, TouchEventArgs args) {
                int touchPozX = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    touchPozX = txtShade.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= (txtShade.Right - touchPozX))
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
        }

        /// <summary>
        /// Fetches the product list that SelectOrderType uses for Spectra and Designer modes,
        /// caches it in the SpectraProd table, and binds it to the product field. It returns true
        /// on every path, including offline and empty responses, so failure shows only as a toast.
        /// spectra_prod is appended to, not cleared here.
        /// </summary>
        private async Task<bool> getSpectraShadeData()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return true;
            }
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            var TSProd = await OCCServices.getSSProd();
            if (TSProd == null || TSProd.Count == 0)
            {
                DialogService.Toast(Strings.SS_ERROR_MSG);
                DialogService.HideLoading();
                return true;
            }
            foreach (var item in TSProd)
            {
                spectra_prod.Add(new SpectraProd() { PRODUCTCODE = item.PRODUCTCODE, PRODUCTALIAS = item.PRODUCTALIAS });
            }
            db.DeleteAll<SpectraProd>();
            db.InsertAll(spectra_prod, true);
            var distinctProducts = spectra_prod.GroupBy(product => product.PRODUCTCODE)
                                   .Select(group => group.First())
                                   .ToList();
            var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
            txtProduct.Adapter = productAdapter;
            return true;
        }

        /// <summary>
        /// Same flow as getSpectraShadeData, using the same getSSProd call, but with the Designer
        /// Shade error text. It hides the loading dialog on success.
        /// </summary>
        private async Task<bool> getDesignerShadeData()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return true;
            }
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            var TSProd = await OCCServices.getSSProd();
            if (TSProd == null || TSProd.Count == 0)
            {
                DialogService.Toast(Strings.DS_ERROR_MSG);
                DialogService.HideLoading();
                return true;
            }
            foreach (var item in TSProd)
            {
                spectra_prod.Add(new SpectraProd() { PRODUCTCODE = item.PRODUCTCODE, PRODUCTALIAS = item.PRODUCTALIAS });
            }
            db.DeleteAll<SpectraProd>();
            db.InsertAll(spectra_prod, true);
            var distinctProducts = spectra_prod.GroupBy(product => product.PRODUCTCODE)
                                   .Select(group => group.First())
                                   .ToList();
            var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
            txtProduct.Adapter = productAdapter;
            DialogService.HideLoading();
            return true;
        }

        /// <summary>
        /// Opens the cart page modally. The navigation Task is not awaited, so the handler returns
        /// at once.
        /// </summary>
        private void BtnViewCart_Click(object sender, EventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new PSOOrderCartPage());
        }
        /// <summary>
        /// Switches modes by the tapped button's text. Spectra and Designer modes both fetch
        /// products from getSSProd and differ only in OrderType and error text. Adapters are
        /// cleared before the fetch, so a failed fetch leaves the product field without
        /// suggestions. Each successful path ends with Clear, which resets product text, shade and
        /// packs.
        /// </summary>
        private async void SelectOrderType(object sender, EventArgs e)
        {
            RadioButton orderDescription = (RadioButton)sender;
            if (orderDescription.Text == "Direct SKU")
            {
                DealerInfo.OrderType = "R";
                txtProduct.Adapter = null;
                txtShade.Adapter = null;
                // getReadyData is async void and is not awaited, so Clear runs right after the
                // adapter is rebound.
                getReadyData();
                Clear();
            }
            else if (orderDescription.Text == "Spectra Shade")
            {
                DealerInfo.OrderType = "SS";
                txtProduct.Adapter = null;
                txtShade.Adapter = null;
                // Both lists are emptied before the fetch, so the table written below holds only
                // this response.
                spectra_prod.Clear();
                spectra_shade.Clear();

                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
                var TSProd = await OCCServices.getSSProd();
                if (TSProd == null || TSProd.Count == 0)
                {
                    DialogService.Toast(Strings.SS_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (var item in TSProd)
                {
                    spectra_prod.Add(new SpectraProd() { PRODUCTCODE = item.PRODUCTCODE, PRODUCTALIAS = item.PRODUCTALIAS });
                }
                db.DeleteAll<SpectraProd>();
                db.InsertAll(spectra_prod, true);
                var distinctProducts = spectra_prod.GroupBy(product => product.PRODUCTCODE)
                                       .Select(group => group.First())
                                       .ToList();
                var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
                txtProduct.Adapter = productAdapter;
                DialogService.HideLoading();
                // Runs after the new adapter is set, so the old product text and pack rows do not
                // carry over into the new mode.
                Clear();

            }
            else if (orderDescription.Text == "Designer Shade")
            {
                DealerInfo.OrderType = "DS";
                txtProduct.Adapter = null;
                txtShade.Adapter = null;
                spectra_prod.Clear();
                spectra_shade.Clear();
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
                var TSProd = await OCCServices.getSSProd();
                if (TSProd == null || TSProd.Count == 0)
                {
                    DialogService.Toast(Strings.DS_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (var item in TSProd)
                {
                    spectra_prod.Add(new SpectraProd() { PRODUCTCODE = item.PRODUCTCODE, PRODUCTALIAS = item.PRODUCTALIAS });
                }
                db.DeleteAll<SpectraProd>();
                db.InsertAll(spectra_prod, true);
                var distinctProducts = spectra_prod.GroupBy(product => product.PRODUCTCODE)
                                       .Select(group => group.First())
                                       .ToList();
                var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
                txtProduct.Adapter = productAdapter;
                DialogService.HideLoading();
                Clear();
            }
            else
            {
                // Any label other than the three compared above falls back to Direct SKU mode,
                // without first clearing the adapters.
                DealerInfo.OrderType = "R";
                getReadyData();
                Clear();
            }
        }

        /// <summary>
        /// Returns the existing server cart id, or creates a cart and returns its code. If creation
        /// returns null, it gives "0", which BtnAddtoCart_Click treats as no cart, so the next tap
        /// tries again.
        /// </summary>
        private async Task<string> getPSOCart()
        {
            var r = await OCCServices.getCartIDPSO();
            if (r != null)
            {
                return r;
            }
            else
            {
                var s = await OCCServices.createCartPSO();
                if (s == null)
                {
                    return "0";
                }
                return s.code;
            }
        }

        /// <summary>
        /// Builds one item per pack with a positive quantity and sends them to the cart. If the
        /// server cart already has entries under a different stpCode, the user is asked first. Yes
        /// clears that cart and then adds. No adds nothing. With no entries or the same stpCode,
        /// the items are added directly.
        /// </summary>
        private async void BtnAddtoCart_Click(object sender, EventArgs e)
        {
            if (packs == null)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG);
                return;
            }
            // Date and time strings for the payload: day-month-year with two-digit day and month,
            // and 24-hour hours and minutes.
            var date = DateTime.Now.ToString("dd-MM-yyyy");
            var time = DateTime.Now.ToString("HH:mm");
            ItemLst = new List<Items>();
            ItemLst1 = new List<Items>();

            updateCart = 0;
            obj = new PSOCartItems();
            DialogService.ShowLoading(Strings.ADD_TO_CART);
            // The cart id is cached in Values.PSOCart_ID, so the server is asked for a cart only
            // while the cache is empty, null or "0".
            if (Values.PSOCart_ID == "" || Values.PSOCart_ID == null || Values.PSOCart_ID == "0")
            {
                var r = await getPSOCart();
                Values.PSOCart_ID = r;
            }
            // Lazy query, evaluated by both Count and the loops below. For example, quantities 0,
            // 2 and 5 give two items.
            var p = packs.Where(pack => pack.QUANTITY > 0);
            if (p.Count() <= 0)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG);
                DialogService.HideLoading();
                return;
            }
            try
            {
                // Direct SKU items carry no key. Spectra and Designer items carry the keyCode
                // chosen in TxtShade_ItemClick. An exception while building the list is swallowed,
                // and the payload keeps whatever items were added before it.
                if ((DealerInfo.OrderType.Equals("R")))
                {
                    foreach (Pack pk in p)
                    {
                        ItemLst.Add(new Items() { sku = pk.SKUID, value = pk.QUANTITY.ToString(), orderType = DealerInfo.OrderType, key = null });
                    }
                }
                else if ((DealerInfo.OrderType.Equals("SS")))
                {
                    foreach (Pack pk in p)
                    {
                        ItemLst.Add(new Items() { sku = pk.SKUID, value = pk.QUANTITY.ToString(), orderType = DealerInfo.OrderType, key = keyCode });
                    }
                }
                else if ((DealerInfo.OrderType.Equals("DS")))
                {
                    foreach (Pack pk in p)
                    {
                        ItemLst.Add(new Items() { sku = pk.SKUID, value = pk.QUANTITY.ToString(), orderType = DealerInfo.OrderType, key = keyCode });
                    }
                }
            }
            catch (Exception) { };
            // The dealer code is sent with "_01" appended. The other fixed values mark the request
            // as a project-sales order placed by the dealer.
            obj.dealerCode = (DealerInfo.dealerCode + "_01");
            obj.cartId = Values.PSOCart_ID;
            obj.delearPlantCode = DealerInfo.stpPlant;
            obj.aspectId = "00";
            obj.paymentTerm = DealerInfo.paymentTermCode;
            obj.ordertTypeUrgent = "false";
            obj.orderTypeIbb = "false";
            obj.orderTypeProjectSales = "true";
            obj.stpCode = DealerInfo.stpCode;
            obj.contractorCode = "";
            obj.date = date;
            obj.time = time;
            obj.communicationType = "Phone";
            obj.idendificationNo = DealerInfo.psoCode;
            obj.scpName = "";
            obj.scpNumber = "";
            obj.orderBy = "dealer";
            obj.remark = "";
            obj.items = ItemLst;
            obj.indicator = "R";
            obj.stockindicator = "green";
            obj.shadeCode = shadeCode;
            try
            {
                // If the cart or its stpCode is null, the exception is caught at the end, which
                // hides the loading dialog without a message.
                var UpdatedCart = await OCCServices.getCartPSO();
                if (UpdatedCart.skuEntrys != null)
                {
                    if (UpdatedCart.skuEntrys.Count() != 0)
                    {
                        if (UpdatedCart.stpCode != DealerInfo.stpCode || !UpdatedCart.stpCode.Equals(DealerInfo.stpCode))
                        {
                            DialogService.HideLoading();
                            // The loading dialog is hidden before the alert so the user can answer
                            // it. If the answer is No, nothing is sent.
                            var response1 = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Strings.ALERT_TITLE, Strings.ALERT_MSG, "Yes", "No");
                            if (response1)
                            {
                                DialogService.ShowLoading(Strings.UPDATE_CART);
                                try
                                {
                                    // Rebuilds the cart's current entries as items. ClearCartPSO
                                    // receives them together with the cart's own paymentTerm and
                                    // stpCode, not the dealer's.
                                    foreach (SkuEntry skuentry in UpdatedCart.skuEntrys)
                                    {
                                        ItemLst1.Add(new Items() { sku = skuentry.skuCode, value = skuentry.quantity.ToString(), orderType = skuentry.psOrderType, key = skuentry.key });
                                    }
                                }
                                catch (Exception) { DialogService.HideLoading(); };
                                obj1 = new PSOCartItems();
                                obj1.dealerCode = (DealerInfo.dealerCode + "_01");
                                obj1.cartId = Values.PSOCart_ID;
                                obj1.delearPlantCode = DealerInfo.stpPlant;
                                obj1.aspectId = "00";
                                obj1.paymentTerm = UpdatedCart.paymentTerm;
                                obj1.ordertTypeUrgent = "false";
                                obj1.orderTypeIbb = "false";
                                obj1.orderTypeProjectSales = "true";
                                obj1.stpCode = UpdatedCart.stpCode;
                                obj1.contractorCode = "";
                                obj1.date = date;
                                obj1.time = time;
                                obj1.communicationType = "Phone";
                                obj1.idendificationNo = DealerInfo.psoCode;
                                obj1.scpName = "";
                                obj1.scpNumber = "";
                                obj1.orderBy = "dealer";
                                obj1.remark = "";
                                obj1.items = ItemLst1;
                                obj1.indicator = "R";
                                obj1.stockindicator = "green";
                                obj1.shadeCode = shadeCode;
                                DialogService.ShowLoading("Please wait..");
                                // Clears the old cart and then adds the pending payload in obj.
                                await ClearCartAsync(obj1);
                                DialogService.HideLoading();
                            }
                        }
                        else
                        {
                            await UpdateCartAsync(obj);
                            DialogService.HideLoading();
                        }
                    }
                    else
                    {
                        await UpdateCartAsync(obj);
                        DialogService.HideLoading();
                    }

                }
                else
                {
                    await UpdateCartAsync(obj);
                    DialogService.HideLoading();
                }
            }
            catch (Exception) { DialogService.HideLoading(); };
        }

        /// <summary>
        /// Sends a clear request for the cart described by obj1. A response of 1 means success: it
        /// then adds the field obj, the pending items built by BtnAddtoCart_Click, and reports
        /// success. Any other value shows a failure toast. Exceptions are swallowed.
        /// </summary>
        public async Task ClearCartAsync(PSOCartItems obj1)
        {
            try
            {
                int clearCartResponse = await OCCServices.ClearCartPSO(obj1);
                if (clearCartResponse.Equals(1))
                {
                    await UpdateCartAsync(obj);
                    DialogService.Toast("Cart updated succesfully");
                    DialogService.HideLoading();
                }
                else
                {
                    DialogService.Toast("Unable to update cart");
                    DialogService.HideLoading();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A response of 1 means the items were added: it toasts, resets the form with Clear and
        /// hides the loading dialog. Any other response does nothing here, and the callers hide the
        /// loading dialog afterwards.
        /// </summary>
        public async Task UpdateCartAsync(PSOCartItems obj)
        {
            int updateCartResponse = await OCCServices.AddtoCartPSO(obj);
            if (updateCartResponse.Equals(1))
            {
                DialogService.Toast("Added to cart");
                Clear();
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Resolves the tapped product and loads its shades for the current mode. The tapped
        /// TextView's text is matched back through ToString for Direct SKU or SpectraProd.ToString
        /// otherwise. If nothing matches, FirstOrDefault returns null and reading the code throws,
        /// so the adapter strings must come from the same ToString.
        /// </summary>
        private async void TxtProduct_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (DealerInfo.OrderType == "R")
            {
                List<Shade> prodShades = new List<Shade>();
                var selectedProd = e.View;
                var selectedText = (TextView)selectedProd;
                List<Product> pp = products.Where(p => p.ToString().Equals(selectedText.Text)).ToList();
                productCode = pp.FirstOrDefault().code;

                shades.Clear();
                txtShade.Adapter = null;
                // Detached here and re-attached only after a successful load, so there is exactly
                // one subscription. If the fetch fails, shade taps stay unhandled until a later
                // product load succeeds.
                txtShade.ItemClick -= TxtShade_ItemClick;
                DialogService.ShowLoading(Strings.KEY_FETCHING_MSG);
                var s = await OCCServices.getShadeList(productCode);
                if (s == null || s.Count == 0)
                {
                    DialogService.Toast(Strings.SHADE_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (var item in s)
                {
                    // A null or empty shade name is stored as "", so the table and the adapter
                    // never hold a null name.
                    if (item.name == null || string.IsNullOrEmpty(item.name))
                    {
                        shades.Add(new Shade() { code = item.code, name = "" });
                    }
                    else
                    {
                        shades.Add(new Shade() { code = item.code, name = item.name });
                    }
                }
                db.DeleteAll<Shade>();
                db.InsertAll(shades, true);
                var distinctProducts = shades.GroupBy(p => p.code)
                                      .Select(g => g.First())
                                      .ToList();
                var sAdapter = new ArrayAdapter<string>(base.Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctProducts.Select(p => p.ToString()).ToList());
                txtShade.Adapter = sAdapter;
                txtShade.ItemClick += TxtShade_ItemClick;
                DialogService.HideLoading();
            }
            else if (DealerInfo.OrderType == "SS")
            {
                spectra_shade.Clear();
                var selectedProd = e.View;
                var selectedText = (TextView)selectedProd;
                List<SpectraProd> pp = spectra_prod.Where(p => p.ToString().Equals(selectedText.Text)).ToList();
                productCode = pp.FirstOrDefault().PRODUCTCODE;
                DialogService.ShowLoading(Strings.KEY_FETCHING_MSG);
                var s = await OCCServices.getSSShade(productCode);
                if (s == null || s.Count == 0)
                {
                    DialogService.Toast(Strings.SHADE_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (var item in s)
                {
                    spectra_shade.Add(new SpectraShade() { DUMMYSHADE = item.DUMMYSHADE, KEY = item.KEY, ORIGINALSHADE = item.ORIGINALSHADE, SKUDESCRIPTION = item.SKUDESCRIPTION });
                }
                db.DeleteAll<SpectraShade>();
                db.InsertAll(spectra_shade, true);
                // Deduplicated by KEY, but the dropdown shows SKUDESCRIPTION and
                // TxtShade_ItemClick matches on that description. If two keys share one
                // description, the first match wins.
                var distinctShades = spectra_shade.GroupBy(shade => shade.KEY)
                                       .Select(group => group.First())
                                       .ToList();
                var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctShades.Select(p => p.SKUDESCRIPTION).ToList());
                txtShade.Adapter = productAdapter;
                // Removing before adding keeps one subscription, however many products are tapped.
                txtShade.ItemClick -= TxtShade_ItemClick;
                txtShade.ItemClick += TxtShade_ItemClick;
                DialogService.HideLoading();
            }
            else if (DealerInfo.OrderType == "DS")
            {
                spectra_shade.Clear();
                var selectedProd = e.View;
                var selectedText = (TextView)selectedProd;
                List<SpectraProd> pp = spectra_prod.Where(p => p.ToString().Equals(selectedText.Text)).ToList();
                productCode = pp.FirstOrDefault().PRODUCTCODE;
                DialogService.ShowLoading(Strings.KEY_FETCHING_MSG);
                var s = await OCCServices.getSSShade(productCode);
                if (s == null || s.Count == 0)
                {
                    DialogService.Toast(Strings.SHADE_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (var item in s)
                {
                    spectra_shade.Add(new SpectraShade() { DUMMYSHADE = item.DUMMYSHADE, KEY = item.KEY, ORIGINALSHADE = item.ORIGINALSHADE, SKUDESCRIPTION = item.SKUDESCRIPTION });
                }
                db.DeleteAll<SpectraShade>();
                db.InsertAll(spectra_shade, true);
                var distinctShades = spectra_shade.GroupBy(shade => shade.KEY)
                                       .Select(group => group.First())
                                       .ToList();
                var productAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, distinctShades.Select(p => p.SKUDESCRIPTION).ToList());
                txtShade.Adapter = productAdapter;
                txtShade.ItemClick -= TxtShade_ItemClick;
                txtShade.ItemClick += TxtShade_ItemClick;
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Loads the packs for the tapped shade and applies rebates. The shade or key is resolved,
        /// then packs are fetched, their SKUIDs are joined into one rebate request, and matching
        /// rebate amounts are written onto the packs. An entry whose text is a single space is
        /// ignored. A failed pack fetch calls Clear, and a failed rebate fetch still shows the
        /// packs.
        /// </summary>
        private async void TxtShade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (DealerInfo.OrderType == "R")
            {
                var selectedShade = e.View;
                var selectedText = (TextView)selectedShade;
                if (selectedText.Text == " ")
                {
                    return;
                }
                List<Shade> pp = shades.Where(s => s.ToString().Equals(selectedText.Text)).ToList();
                // Direct SKU resolves shadeCode. keyCode is also sent to getPSPacks below and
                // keeps its last value from a Spectra or Designer selection.
                shadeCode = pp.FirstOrDefault().code;
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);
                packs = await OCCServices.getPSPacks(productCode, shadeCode, keyCode);
                if (packs == null || packs.Count == 0)
                {
                    DialogService.Toast(Strings.PACK_ERROR_MSG);
                    DialogService.HideLoading();
                    Clear();
                    return;
                }
                DialogService.HideLoading();
                DialogService.ShowLoading(Strings.FETCH_REBATE_MSG);
                // Comma-separated SKU list with no trailing comma. For example, A1, B2 and C3 give
                // "A1,B2,C3".
                var skuListString = new StringBuilder();
                int count = 0;
                foreach (Pack pk in packs)
                {
                    if (count == 0)
                    {
                        skuListString.Append(pk.SKUID);
                    }
                    else
                    {
                        skuListString.Append("," + pk.SKUID);
                    }
                    count++;
                }
                try
                {
                    // Any exception from here on, including in applying rebates, falls through to
                    // the catch, which shows the packs as they stand.
                    List<RebateRoot> rebateroot = await OCCServices.getRebateData(productCode, skuListString.ToString());
                    DialogService.HideLoading();
                    if (rebateroot != null)
                    {
                        foreach (Pack pk in packs)
                        {
                            // Only the first RebateRoot is read. A pack with no matching rebate
                            // keeps whatever rebateAmt it came with. An empty rebateroot list
                            // throws at index 0, and the catch below swallows it and refreshes
                            // the list.
                            if (rebateroot[0].rebates != null)
                            {
                                foreach (Rebate reb in rebateroot[0].rebates)
                                {
                                    try
                                    {
                                        // Each matching rebate overwrites the previous one, so the
                                        // last entry for a material wins. For example, rebates 5.0
                                        // then 7.5 for the same SKUID leave 7.5.
                                        if (pk.SKUID == reb.material || pk.SKUID.Equals(reb.material))
                                        {
                                            pk.rebateAmt = reb.amount;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        pk.rebateAmt = 0.0;
                                    }
                                }
                            }
                            else
                            {
                                pk.rebateAmt = 0.0;
                            }
                        }
                    }
                    // Rebinding replaces the list contents. GetListViewSize then resizes the
                    // ListView to the new row count.
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception)
                {
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }
            else if (DealerInfo.OrderType == "SS")
            {
                var selectedShade = e.View;
                var selectedText = (TextView)selectedShade;
                if (selectedText.Text == " ")
                {
                    return;
                }
                // Spectra mode resolves keyCode from the description shown in the dropdown.
                // shadeCode is not changed.
                List<SpectraShade> pp = spectra_shade.Where(s => s.SKUDESCRIPTION.Equals(selectedText.Text)).ToList();
                keyCode = pp.FirstOrDefault().KEY;
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);
                packs = await OCCServices.getPSPacks(productCode, shadeCode, keyCode);
                if (packs == null || packs.Count == 0)
                {
                    DialogService.Toast(Strings.PACK_ERROR_MSG);
                    DialogService.HideLoading();
                    Clear();
                    return;
                }

                DialogService.HideLoading();
                DialogService.ShowLoading(Strings.FETCH_REBATE_MSG);
                var skuListString = new StringBuilder();
                int count = 0;
                foreach (Pack pk in packs)
                {
                    if (count == 0)
                    {
                        skuListString.Append(pk.SKUID);
                    }
                    else
                    {
                        skuListString.Append("," + pk.SKUID);
                    }
                    count++;
                }
                try
                {
                    List<RebateRoot> rebateroot = await OCCServices.getRebateData(productCode, skuListString.ToString());
                    DialogService.HideLoading();
                    if (rebateroot != null)
                    {
                        foreach (Pack pk in packs)
                        {
                            if (rebateroot[0].rebates != null)
                            {
                                foreach (Rebate reb in rebateroot[0].rebates)
                                {
                                    try
                                    {
                                        if (pk.SKUID == reb.material || pk.SKUID.Equals(reb.material))
                                        {
                                            pk.rebateAmt = reb.amount;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        pk.rebateAmt = 0.0;
                                    }
                                }
                            }
                            else
                            {
                                pk.rebateAmt = 0.0;
                            }
                        }
                    }
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception)
                {
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }
            else if (DealerInfo.OrderType == "DS")
            {
                var selectedShade = e.View;
                var selectedText = (TextView)selectedShade;
                if (selectedText.Text == " ")
                {
                    return;
                }
                // Designer mode follows the Spectra flow step for step, resolving keyCode by
                // description.
                List<SpectraShade> pp = spectra_shade.Where(s => s.SKUDESCRIPTION.Equals(selectedText.Text)).ToList();
                keyCode = pp.FirstOrDefault().KEY;
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);
                packs = await OCCServices.getPSPacks(productCode, shadeCode, keyCode);
                if (packs == null || packs.Count == 0)
                {
                    DialogService.Toast(Strings.PACK_ERROR_MSG);
                    DialogService.HideLoading();
                    Clear();
                    return;
                }

                DialogService.HideLoading();
                DialogService.ShowLoading(Strings.FETCH_REBATE_MSG);
                var skuListString = new StringBuilder();
                int count = 0;
                foreach (Pack pk in packs)
                {
                    if (count == 0)
                    {
                        skuListString.Append(pk.SKUID);
                    }
                    else
                    {
                        skuListString.Append("," + pk.SKUID);
                    }
                    count++;
                }
                try
                {
                    List<RebateRoot> rebateroot = await OCCServices.getRebateData(productCode, skuListString.ToString());
                    DialogService.HideLoading();
                    if (rebateroot != null)
                    {
                        foreach (Pack pk in packs)
                        {
                            if (rebateroot[0].rebates != null)
                            {
                                foreach (Rebate reb in rebateroot[0].rebates)
                                {
                                    try
                                    {
                                        if (pk.SKUID == reb.material || pk.SKUID.Equals(reb.material))
                                        {
                                            pk.rebateAmt = reb.amount;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        pk.rebateAmt = 0.0;
                                    }
                                }
                            }
                            else
                            {
                                pk.rebateAmt = 0.0;
                            }
                        }
                    }
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception)
                {
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }

        }
        private void BtnClearCart_Click(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Resets the form to an empty product, no shade suggestions and an empty pack list.
        /// productCode, shadeCode and keyCode are not reset.
        /// </summary>
        private void Clear()
        {
            // Setting an empty text fires the TextChanged handler from Init, which also empties
            // the shade text and gives the shade field an empty adapter.
            txtProduct.Text = string.Empty;
            txtShade.Adapter = null;
            packs = new List<Pack>();
            txtShade.Text = string.Empty;
            lstPacks.Adapter = new PackListPSOAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Sets the ListView height so that every row fits without scrolling. Each row is built
        /// through the adapter and measured with unspecified constraints, the heights are summed,
        /// and the dividers between rows are added. For example, three 100-pixel rows with a
        /// 2-pixel divider give 300 + 2×2 = 304. With no adapter, it returns without changes.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                return;
            }
            int totalHeight = 0;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                View listItem = myListAdapter.GetView(size, null, myListView);
                // Measure(0, 0) uses UNSPECIFIED for width and height, so each row reports its
                // natural height.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            ViewGroup.LayoutParams parameters = myListView.LayoutParameters;
            parameters.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = parameters;

        }
    }
}
