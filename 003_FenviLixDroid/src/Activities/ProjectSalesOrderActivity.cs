/*
 * Hosts a native Android order screen inside a Xamarin.Forms page. The user picks an order type
 * with radio buttons, then a product, then a shade or key. The screen then loads pack rows with
 * rebates, and the user adds the entered quantities to a server-side project-sales cart.
 * Direct-SKU products, shades and product–shade pairs come from local SQLite tables, which are
 * filled from a fetch service when empty and patched from a SKU update feed when the last sync is
 * six or more days old or it is Sunday. Spectra and designer modes fetch products and shades
 * online and cache them in SQLite. The handlers share state through productCode, shadeCode,
 * keyCode, packs and DealerInfo.OrderType. A product click must come before a shade click, and the
 * shade click must come before add-to-cart, because each step reads what the one before it set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using SQLite;
using System.Threading.Tasks;
using Android.Text;
using Android.Views;
using System.Text;
using Page = Xamarin.Forms.Page;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using RadioButton = Android.Widget.RadioButton;
using Application = Xamarin.Forms.Application;
using Android.Support.V7.App;
using FenviLix.Models.OrderBooking;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Android.Support.V7.Widget;
using FenviLix.Droid.Adapters;


namespace FenviLix.Droid.Activities
{
    /// <summary>
    /// Renderer for a Xamarin.Forms page: it inflates one Android layout, adds it as its only child
    /// and keeps all order-entry state in the fields below for as long as the renderer lives.
    /// </summary>
    [Activity(Label = "ProjectSalesOrderActivity")]
    public class ProjectSalesOrderActivity : PageRenderer
    {
        /// <summary>
        /// Shade or key picker; SetupUserInterface binds it to the view with id autoSKU. It lists
        /// shade strings in direct-SKU mode and SKU descriptions in the other two modes.
        /// </summary>
        private AutoCompleteTextView txtShade;
        /// <summary>
        /// Product picker; SetupUserInterface binds it to the view with id autoShade. Its text is
        /// matched by ToString against products or spectra_prod when an item is clicked.
        /// </summary>
        private AutoCompleteTextView txtProduct;
        private LinearLayout linearLayoutHeader;
        /// <summary>
        /// Pack rows for the chosen product and shade; GetListViewSize sets its height to the sum
        /// of its row heights.
        /// </summary>
        private ListView lstPacks;
        private View orderView;
        private Button btnViewCart;
        private Button btnAddtoCart;
        private Button btnClearCart;
        private Button packPkr;
        private Android.Support.V7.Widget.Toolbar toolbar;
        List<CartItem> items;
        private RadioButton dSKU;
        private RadioButton spectraShade;
        private RadioButton designerShade;
        private DatabaseService dbService;
        private AppCompatActivity activity;
        /// <summary>
        /// Connection named "dealerapp" used to read and cache products, shades, masters and the
        /// spectra lists.
        /// </summary>
        private SQLiteConnection db;
        /// <summary>
        /// obj carries the new items for the add request; obj1 rebuilds the entries already in the
        /// server cart so that cart can be cleared before obj is added.
        /// </summary>
        private PSOCartItems obj = null, obj1 = null;
        /// <summary>
        /// Display strings for the shades of the selected product in direct-SKU mode;
        /// TxtProduct_ItemClick rebuilds it on each click.
        /// </summary>
        private List<string> mastershades;
        /// <summary>
        /// Product–shade pairs; TxtProduct_ItemClick uses them to find which shades belong to a
        /// product code.
        /// </summary>
        private List<SSProductShadeMaster> masters;
        private List<SSProduct> products;
        private List<SSShade> shades;
        private List<PSOCartItems> cartItems;
        /// <summary>
        /// ItemLst holds the packs being added now; ItemLst1 holds the existing cart entries used
        /// for the clear request. Both are rebuilt on every add-to-cart click.
        /// </summary>
        private List<Items> ItemLst;
        private List<Items> ItemLst1;
        /// <summary>
        /// productCode is set by the product click. shadeCode is set only by the direct-SKU shade
        /// click, and keyCode only by the spectra or designer shade click. All three are sent to
        /// getPSPacks, and each keeps its last value until set again.
        /// </summary>
        private string productCode, shadeCode, dummyShade = string.Empty, keyCode, dealerCode = string.Empty;
        private int updateCart;
        /// <summary>
        /// Pack list now on screen. It is replaced by getPSPacks and by Clear, the list adapter is
        /// built from it, and add-to-cart reads each pack's QUANTITY from it.
        /// </summary>
        List<Pack> packs = new List<Pack>();
        private bool IsOrderPage = true;
        /// <summary>
        /// Products and shades for the SS and DS modes. SelectOrderType clears both on a mode
        /// change, and each product click clears the shade list before refilling it.
        /// </summary>
        private List<SpectraProd> spectra_prod = new List<SpectraProd>();
        private List<SpectraShade> spectra_shade = new List<SpectraShade>();
        /// <summary>
        /// Runs before the view exists, so it only opens the database connection and records the
        /// page view; all view work waits for OnElementChanged.
        /// </summary>
        public ProjectSalesOrderActivity()
        {
            dbService = new DatabaseService();
            db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            GAService.GetGASInstance().Track_App_Page("Project Sales Order");
        }

        /// <summary>
        /// Builds the screen in order: inflate the layout, set up the toolbar as the action bar,
        /// find the views, attach handlers, add the view, then start loading data. Init is started
        /// without being awaited, so the page appears while the SKU data loads.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            activity = this.Context as AppCompatActivity;
            // The layout is inflated with no parent, so it gets no layout params from a root;
            // OnLayout measures and places it by hand.
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.project_sales_order, null, false);
            toolbar = orderView.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            // SetupUserInterface must run before SetupEventHandlers, because the handlers attach
            // to the view objects it looks up.
            SetupUserInterface();
            SetupEventHandlers();
            AddView(orderView);
            Init();
        }

        /// <summary>
        /// Loads the direct-SKU data, then fills the product picker and wires the pickers' touch
        /// and text handlers. Nothing here sets the shade adapter; that happens when a product is
        /// clicked.
        /// </summary>
        private async Task Init()
        {
            // Task.Run with an async lambda returns the inner task, so this await finishes only
            // when getSKUDetails, including any sync, has completed.
            await Task.Run(() => getSKUDetails());

            // products can be null if the fetch service returned null for an empty table; an empty
            // list keeps the grouping below from throwing.
            products = products ?? new List<SSProduct>();
            // Keeps one product per PRODUCTCODE, so three rows with code P1 give one entry. The
            // entries shown are ToString values, and TxtProduct_ItemClick finds the product again
            // by that same string.
            var tempProducts = products.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());

            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
            txtProduct.ItemClick += TxtProduct_ItemClick;

            // A tap that ends on the right-hand compound drawable opens the full drop-down without
            // typing. Index 2 of GetCompoundDrawables is the right drawable, whose width sets the
            // tap zone measured back from the view's right edge.
            txtProduct.Touch += (sender, args) =>
            {
                int rightDrawableWidth = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    rightDrawableWidth = txtProduct.GetCompoundDrawables()[2].Bounds.Width();

                    if (args.Event.RawX >= txtProduct.Right - rightDrawableWidth)
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;
            };
            // When the product text becomes empty, the shade text and shade suggestions are
            // emptied too, so no shade list from the previous product stays selectable; any
            // non-empty text returns early.
            txtProduct.TextChanged += (sender, args) =>
            {
                if (args.Text.Any())
                {
                    return;
                }
                txtShade.Text = "";

                txtShade.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, new List<string>());
            };
            txtShade.Touch += (sender, args) =>
            {
                int rightDrawableWidth = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    rightDrawableWidth = txtShade.GetCompoundDrawables()[2].Bounds.Width();

                    if (args.Event.RawX >= txtShade.Right - rightDrawableWidth)
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;
            };
        }

        /// <summary>
        /// Fills products, shades and masters in turn. Each one comes from its SQLite table when
        /// the table has rows; otherwise it is fetched from IFetchData and inserted in one
        /// transaction. The method then runs UpdateSyncData if a sync is due and hides the loading
        /// dialog at the end.
        /// </summary>
        public async Task getSKUDetails()
        {
            DialogService.ShowLoading("Fetching SKU Master");
            cartItems = new List<PSOCartItems>();
            products = new List<SSProduct>();
            TableQuery<SSProduct> product_table = db.Table<SSProduct>();

            // An empty table means a first run, so the full list is fetched once and cached; later
            // runs only read the table.
            if (product_table.Count() <= 0)
            {
                products = DependencyService.Get<IFetchData>().getSSProducts();
                if (products != null)
                {
                    db.InsertAll(products, true);
                }
            }
            else
            {
                products = product_table.ToList();
            }

            shades = new List<SSShade>();
            TableQuery<SSShade> shade_table = db.Table<SSShade>();
            if (shade_table.Count() <= 0)
            {
                shades = DependencyService.Get<IFetchData>().getSSShades();
                if (shades != null)
                {
                    db.InsertAll(shades, true);
                }
            }
            else
            {
                shades = shade_table.ToList();
            }

            masters = new List<SSProductShadeMaster>();
            TableQuery<SSProductShadeMaster> master_table = db.Table<SSProductShadeMaster>();
            if (master_table.Count() <= 0)
            {
                masters = DependencyService.Get<IFetchData>().getSSMasters();
                if (masters != null)
                {
                    // In the first-seed path the current in-memory sync date is stored before
                    // UpdateSyncData runs. UpdateSyncData overwrites it with the current time once
                    // its writes succeed.
                    DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
                    db.InsertAll(masters, true);
                    await UpdateSyncData();
                }
            }
            else
            {
                masters = master_table.ToList();
            }
            // The stored date is read back here, so the check below sees the value any sync above
            // has saved.
            DealerInfo.LastSyncDate = DependencyService.Get<ILoginInterface>().getLastSyncDate();
            // Syncs when six or more days have passed or today is Sunday; the "> 0" test adds
            // nothing once ">= 6" holds. Last sync 7 days ago: 7.0 >= 6, so it syncs. Two days ago
            // on a Sunday: it syncs because of the day. Two days ago on a Monday: no sync. On a
            // Sunday every load syncs, even right after a first seed.
            if ((((DateTime.Now - DealerInfo.LastSyncDate).TotalDays) > 0 && ((DateTime.Now - DealerInfo.LastSyncDate).TotalDays) >= 6) || DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
            {
                await UpdateSyncData();
            }
            DialogService.HideLoading();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Gives the inflated view exactly the renderer's size and places it at the top-left;
        /// without this the native view would not be measured or drawn.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            // Width and height come from the renderer's bounds, e.g. l=0, r=1080 gives an exact
            // width of 1080 px.
            int msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            int msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        private void PopulatePicker()
        {
        }

        /// <summary>
        /// Looks up every view used later and resets OrderType to direct SKU, so the page always
        /// opens in "R" mode. The list has no adapter yet, so the GetListViewSize call returns at
        /// once.
        /// </summary>
        private void SetupUserInterface()
        {
            txtShade = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.autoSKU);
            lstPacks = orderView.FindViewById<ListView>(Resource.Id.listPacks);
            txtProduct = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.autoShade);
            packPkr = orderView.FindViewById<Button>(Resource.Id.btnPacks);
            btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
            btnViewCart = orderView.FindViewById<Button>(Resource.Id.btnViewCart);
            btnAddtoCart = orderView.FindViewById<Button>(Resource.Id.btnAdd);
            dSKU = orderView.FindViewById<RadioButton>(Resource.Id.sku);
            spectraShade = orderView.FindViewById<RadioButton>(Resource.Id.ss);
            designerShade = orderView.FindViewById<RadioButton>(Resource.Id.ds);
            DealerInfo.OrderType = "R";
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// All three radio buttons share SelectOrderType, which tells them apart by their Text;
        /// changing a button label in the layout changes which branch runs.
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
        /// Applies the SKU change feed. Approved "Created" rows are inserted as a master, a product
        /// and a shade; approved "Modified" rows update the same three tables; "UNAPPROVED" rows
        /// delete only their product–shade pair. Any other APPROVAL/STATUS pair is ignored. A null
        /// feed leaves the tables and the sync date unchanged.
        /// </summary>
        public async Task UpdateSyncData()
        {
            DialogService.ShowLoading("Updating SKU Master");

            var skus = await OCCServices.getUpdatedSKUs();
            if (skus != null)
            {
                List<SSProductShadeMaster> addMasters = new List<SSProductShadeMaster>();
                List<SSProduct> addProducts = new List<SSProduct>();
                List<SSShade> addShades = new List<SSShade>();
                List<SSProductShadeMaster> editMasters = new List<SSProductShadeMaster>();
                List<SSProduct> editProducts = new List<SSProduct>();
                List<SSShade> editShades = new List<SSShade>();
                List<SSProductShadeMaster> deleteMasters = new List<SSProductShadeMaster>();

                foreach (SKU_Master sku in skus)
                {
                    // Example: one row APPROVED/Created and one UNAPPROVED gives one entry in each
                    // add list and one pair in deleteMasters; the edit lists stay empty.
                    if (sku.APPROVAL == "APPROVED" && sku.STATUS == "Created")
                    {
                        addMasters.Add(new SSProductShadeMaster()
                        {
                            ProductCode = sku.PRODUCTCODE,
                            ShadeCode = sku.SHADECODE
                        });

                        addProducts.Add(new SSProduct()
                        {
                            PRODUCTCODE = sku.PRODUCTCODE,
                            PRODUCTALIAS = sku.PRODUCTALIAS
                        });

                        // The shade alias is filled from SHADENAME, the same value as the name.
                        addShades.Add(new SSShade()
                        {
                            SHADECODE = sku.SHADECODE,
                            SHADENAME = sku.SHADENAME,
                            SHADEALIAS = sku.SHADENAME
                        });
                    }
                    else if (sku.APPROVAL == "APPROVED" && sku.STATUS == "Modified")
                    {
                        editMasters.Add(new SSProductShadeMaster()
                        {
                            ProductCode = sku.PRODUCTCODE,
                            ShadeCode = sku.SHADECODE
                        });

                        editProducts.Add(new SSProduct()
                        {
                            PRODUCTCODE = sku.PRODUCTCODE,
                            PRODUCTALIAS = sku.PRODUCTALIAS
                        });

                        editShades.Add(new SSShade()
                        {
                            SHADECODE = sku.SHADECODE,
                            SHADENAME = sku.SHADENAME,
                            SHADEALIAS = sku.SHADENAME
                        });
                    }
                    else if (sku.APPROVAL == "UNAPPROVED")
                    {
                        deleteMasters.Add(new SSProductShadeMaster()
                        {
                            ProductCode = sku.PRODUCTCODE,
                            ShadeCode = sku.SHADECODE
                        });
                    }
                }

                // New rows are added to the in-memory lists before the inserts, so they are
                // selectable at once. Edits and deletions reach only the database, and the lists
                // pick them up the next time getSKUDetails reads the tables. Deletes use a
                // parameterized statement keyed on ProductCode and ShadeCode, so one row removes
                // only that pair.
                try
                {
                    masters.AddRange(addMasters);
                    products.AddRange(addProducts);
                    shades.AddRange(addShades);

                    //add
                    db.InsertAll(addMasters, true);
                    db.InsertAll(addProducts, true);
                    db.InsertAll(addShades, true);

                    //edit
                    db.UpdateAll(editMasters, true);
                    db.UpdateAll(editProducts, true);
                    db.UpdateAll(editShades, true);

                    //delete
                    foreach (var m in deleteMasters) db.Execute("DELETE FROM SSProductShadeMaster WHERE ProductCode = ? AND ShadeCode = ?", m.ProductCode, m.ShadeCode);
                }
                catch (Exception err)
                {
                    DialogService.HideLoading();
                    return;
                }

                // The sync date advances only when the service returned a list and the
                // database writes above succeeded.
                DealerInfo.LastSyncDate = DateTime.Now;
                DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
            }
            // Also reached when the feed returns null, so the dialog shown at the start is always
            // hidden.
            DialogService.HideLoading();
        }

        /// <summary>
        /// Rebuilds the direct-SKU product picker from the products already in memory, with no
        /// database or network call, and attaches another set of touch and text handlers to the two
        /// pickers.
        /// </summary>
        private async void getReadyData()
        {
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            // Same de-duplication by PRODUCTCODE as Init, so the strings match what
            // TxtProduct_ItemClick compares against.
            var tempProducts = products.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
            DialogService.HideLoading();

            txtProduct.Touch += (sender, args) =>
            {
                int rightDrawableWidth = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    rightDrawableWidth = txtProduct.GetCompoundDrawables()[2].Bounds.Width();

                    if (args.Event.RawX >= txtProduct.Right - rightDrawableWidth)
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;
            };
            txtProduct.TextChanged += (sender, args) =>
            {
                if (args.Text.Any())
                {
                    return;
                }
                txtShade.Text = "";

                txtShade.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, new List<string>());
            };
            txtShade.Touch += (sender, args) =>
            {
                int rightDrawableWidth = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    rightDrawableWidth = txtShade.GetCompoundDrawables()[2].Bounds.Width();

                    if (args.Event.RawX >= txtShade.Right - rightDrawableWidth)
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;
            };
        }

        /// <summary>
        /// Fetches the spectra product list, adds it to spectra_prod, replaces the cached
        /// SpectraProd table and rebinds the product picker. It returns true on every path,
        /// including offline and empty results, so the result does not show whether data arrived.
        /// </summary>
        private async Task<bool> getSpectraShadeData()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return true;
            }
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            List<SpectraProd> data = await OCCServices.getSSProd();
            if (data == null || data.Count == 0)
            {
                DialogService.Toast(Strings.SS_ERROR_MSG);
                DialogService.HideLoading();
                return true;
            }
            // Only PRODUCTCODE and PRODUCTALIAS are copied into new objects; any other fields of
            // the fetched items are dropped.
            foreach (SpectraProd obj in data)
            {
                spectra_prod.Add(new SpectraProd()
                {
                    PRODUCTCODE = obj.PRODUCTCODE,
                    PRODUCTALIAS = obj.PRODUCTALIAS
                });
            }
            // DeleteAll before InsertAll leaves the table holding only the products in
            // spectra_prod at this moment.
            db.DeleteAll<SpectraProd>();
            db.InsertAll(spectra_prod);
            var tempProducts = spectra_prod.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
            return true;
        }

        /// <summary>
        /// Same steps as getSpectraShadeData against the same getSSProd service; only the error
        /// message differs. This version hides the loading dialog before returning on success.
        /// </summary>
        private async Task<bool> getDesignerShadeData()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return true;
            }
            DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
            List<SpectraProd> data = await OCCServices.getSSProd();
            if (data == null || data.Count == 0)
            {
                DialogService.Toast(Strings.DS_ERROR_MSG);
                DialogService.HideLoading();
                return true;
            }
            foreach (SpectraProd obj in data)
            {
                spectra_prod.Add(new SpectraProd()
                {
                    PRODUCTCODE = obj.PRODUCTCODE,
                    PRODUCTALIAS = obj.PRODUCTALIAS
                });
            }
            db.DeleteAll<SpectraProd>();
            db.InsertAll(spectra_prod);
            var tempProducts = spectra_prod.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
            DialogService.HideLoading();
            return true;
        }

        /// <summary>
        /// Opens the cart page as a modal without awaiting it; the order form and its state stay as
        /// they are underneath.
        /// </summary>
        private void BtnViewCart_Click(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new PSOOrderCartPage());
        }

        /// <summary>
        /// Switches order mode by radio label: "Direct SKU" → "R", "Spectra Shade" → "SS",
        /// "Designer Shade" → "DS", and any other label → "R". Every later handler branches on
        /// DealerInfo.OrderType, so this value decides which lists and services the product and
        /// shade clicks use.
        /// </summary>
        private async void SelectOrderType(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Text == "Direct SKU")
            {
                DealerInfo.OrderType = "R";
                // Both adapters are dropped first, so suggestions from the previous mode cannot be
                // picked while the new ones load.
                txtProduct.Adapter = null;
                txtShade.Adapter = null;
                // getReadyData is async void and is not awaited, so Clear runs straight after it.
                // Clear keeps the product adapter it set and empties only the form fields.
                getReadyData();
                Clear();
            }
            else if (rb.Text == "Spectra Shade")
            {
                DealerInfo.OrderType = "SS";
                txtProduct.Adapter = null;
                txtShade.Adapter = null;
                // Emptying both lists before the fetch keeps the new product list from being
                // appended to the previous mode's items.
                spectra_prod.Clear();
                spectra_shade.Clear();

                // Offline, the mode is already "SS" and both pickers have no adapter, so no
                // product can be picked until the user selects the mode again.
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }
                DialogService.ShowLoading(Strings.PRODUCT_FETCHING_MSG);
                List<SpectraProd> data = await OCCServices.getSSProd();
                if (data == null || data.Count == 0)
                {
                    DialogService.Toast(Strings.SS_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (SpectraProd obj in data)
                {
                    spectra_prod.Add(new SpectraProd()
                    {
                        PRODUCTCODE = obj.PRODUCTCODE,
                        PRODUCTALIAS = obj.PRODUCTALIAS
                    });
                }
                db.DeleteAll<SpectraProd>();
                db.InsertAll(spectra_prod);
                // De-duplicates by PRODUCTCODE; a code returned twice appears once in the picker.
                var tempProducts = spectra_prod.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
                txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
                DialogService.HideLoading();
                // Clear empties the typed product and the packs but not the product adapter just
                // built, so the new list stays available.
                Clear();

            }
            else if (rb.Text == "Designer Shade")
            {
                // Designer mode uses the same getSSProd and, later, getSSShade calls as spectra
                // mode. Only the OrderType value and the error message differ.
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
                List<SpectraProd> data = await OCCServices.getSSProd();
                if (data == null || data.Count == 0)
                {
                    DialogService.Toast(Strings.DS_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (SpectraProd obj in data)
                {
                    spectra_prod.Add(new SpectraProd()
                    {
                        PRODUCTCODE = obj.PRODUCTCODE,
                        PRODUCTALIAS = obj.PRODUCTALIAS
                    });
                }
                db.DeleteAll<SpectraProd>();
                db.InsertAll(spectra_prod);
                var tempProducts = spectra_prod.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
                txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, tempProducts.Select(p => p.ToString()).ToList());
                DialogService.HideLoading();
                Clear();

            }
            else
            {
                // Fallback for an unknown label. It does not null the adapters first, unlike the
                // direct-SKU branch.
                DealerInfo.OrderType = "R";
                getReadyData();
                Clear();
            }
        }

        /// <summary>
        /// Returns the existing project-sales cart id, or creates a cart if none is found. A failed
        /// creation returns "0", which BtnAddtoCart_Click treats the same as no id, so creation is
        /// tried again on the next add.
        /// </summary>
        private async Task<string> getPSOCart()
        {
            string id = await OCCServices.getCartIDPSO();
            if (id == null)
            {
                CreateCartData data = await OCCServices.createCartPSO();
                if (data == null)
                    return "0";

                return data.code;
            }
            else
                return id;
        }

        /// <summary>
        /// Builds an add-to-cart request from the packs with a positive quantity and makes sure a
        /// cart id exists. If the server cart already has entries under a different stp code, it
        /// asks before clearing that cart and adding. Declining leaves the cart untouched and adds
        /// nothing.
        /// </summary>
        private async void BtnAddtoCart_Click(object sender, EventArgs e)
        {
            //validate if there is no data shows message "No product selected"
            if (packs == null)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG);
                return;
            }

            //get current date and time
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string time = DateTime.Now.ToString("HH:mm");

            ItemLst = new List<Items>();
            ItemLst1 = new List<Items>();
            updateCart = 0;
            obj = new PSOCartItems();

            DialogService.ShowLoading(Strings.ADD_TO_CART);
            //check if cart id is not available call get cart id
            if (Values.PSOCart_ID == "" || Values.PSOCart_ID == null || Values.PSOCart_ID == "0")
            {
                Values.PSOCart_ID = await getPSOCart();
            }

            //filter only package that has list
            var packlist = packs.Where(p => p.QUANTITY > 0);

            if (packlist.Count() <= 0)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG);
                DialogService.HideLoading();
                return;
            }

            try
            {
                // Direct-SKU items carry no key. SS and DS items carry keyCode from the last
                // spectra or designer shade click; those two branches build identical items apart
                // from the orderType value.
                if (DealerInfo.OrderType == "R")
                {
                    foreach (Pack p in packlist)
                    {
                        ItemLst.Add(new Items()
                        {
                            sku = p.SKUID,
                            value = p.QUANTITY.ToString(),
                            orderType = DealerInfo.OrderType,
                            key = null
                        });
                    }
                }
                else if (DealerInfo.OrderType == "SS")
                {
                    foreach (Pack p in packlist)
                    {
                        ItemLst.Add(new Items()
                        {
                            sku = p.SKUID,
                            value = p.QUANTITY.ToString(),
                            orderType = DealerInfo.OrderType,
                            key = keyCode
                        });
                    }
                }
                else if (DealerInfo.OrderType == "DS")
                {
                    foreach (Pack p in packlist)
                    {
                        ItemLst.Add(new Items()
                        {
                            sku = p.SKUID,
                            value = p.QUANTITY.ToString(),
                            orderType = DealerInfo.OrderType,
                            key = keyCode
                        });
                    }
                }
            }
            catch (Exception ex)
            {

            }

            // These fields are the same on every add: project-sales flag true, urgent and IBB
            // false, empty contractor and remark. Payment term and stp code come from DealerInfo,
            // and shadeCode is whatever the last direct-SKU shade click set.
            obj.dealerCode = DealerInfo.dealerCode + "_01";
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
                // The current server cart is read to compare its stp code with the dealer's before
                // anything is added.
                PSOCartModel UpdatedCart = await OCCServices.getCartPSO();

                // A cart with no sku entries is added to directly, whatever its stp code.
                if (UpdatedCart.skuEntrys != null)
                {
                    // A differing stp code sends the user to a Yes/No prompt; equal codes go to a
                    // direct add.
                    if ((UpdatedCart.stpCode != DealerInfo.stpCode) || !UpdatedCart.stpCode.Equals(DealerInfo.stpCode))
                    {
                        DialogService.HideLoading();
                        // The loading dialog is hidden before the prompt so the alert can be
                        // answered. On "No" nothing else happens and the built items are
                        // discarded.
                        if (await Application.Current.MainPage.DisplayAlert(Strings.ALERT_TITLE, Strings.ALERT_MSG, "Yes", "No"))
                        {
                            DialogService.ShowLoading(Strings.UPDATE_CART);
                            try
                            {
                                // Existing entries are rebuilt with the current OrderType and
                                // keyCode, not the values they were first added with.
                                if (DealerInfo.OrderType == "R")
                                {
                                    foreach (SkuEntry p in UpdatedCart.skuEntrys)
                                    {
                                        ItemLst1.Add(new Items()
                                        {
                                            sku = p.skuCode,
                                            value = p.quantity.ToString(),
                                            orderType = DealerInfo.OrderType,
                                            key = null
                                        });
                                    }
                                }
                                else if (DealerInfo.OrderType == "SS")
                                {
                                    foreach (SkuEntry p in UpdatedCart.skuEntrys)
                                    {
                                        ItemLst1.Add(new Items()
                                        {
                                            sku = p.skuCode,
                                            value = p.quantity.ToString(),
                                            orderType = DealerInfo.OrderType,
                                            key = keyCode
                                        });
                                    }
                                }
                                else if (DealerInfo.OrderType == "DS")
                                {
                                    foreach (SkuEntry p in UpdatedCart.skuEntrys)
                                    {
                                        ItemLst1.Add(new Items()
                                        {
                                            sku = p.skuCode,
                                            value = p.quantity.ToString(),
                                            orderType = DealerInfo.OrderType,
                                            key = keyCode
                                        });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DialogService.HideLoading();
                            }

                            obj1 = new PSOCartItems();
                            obj1.dealerCode = DealerInfo.dealerCode + "_01";
                            obj1.cartId = Values.PSOCart_ID;
                            obj1.delearPlantCode = DealerInfo.stpPlant;
                            obj1.aspectId = "00";
                            // Unlike obj, the clear request takes the payment term and stp code
                            // from the server cart, so it describes the cart as it stands on the
                            // server.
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
                            // The clear must finish before the add. ClearCartAsync rethrows its
                            // errors, so a failed clear skips the add and ends in the outer catch,
                            // which hides the dialog.
                            await ClearCartAsync(obj1);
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
            catch (Exception ex)
            {
                DialogService.HideLoading();
            }
        }
        /// <summary>
        /// Sends the clear request and shows a success toast only when the service returns 1; any
        /// other value shows a failure toast. Exceptions are rethrown to the caller.
        /// </summary>
        public async Task ClearCartAsync(PSOCartItems obj1)
        {
            try
            {
                int response = await OCCServices.ClearCartPSO(obj1);
                if (response.Equals(1))
                {
                    DialogService.Toast("Cart updated succesfully");
                    DialogService.HideLoading();
                }
                else
                {
                    DialogService.Toast("Unable to update cart");
                    DialogService.HideLoading();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Sends the add request. Only a response of 1 shows a toast and clears the form through
        /// Clear; any other value leaves the entered quantities on screen with no message, and the
        /// caller hides the dialog.
        /// </summary>
        public async Task UpdateCartAsync(PSOCartItems obj)
        {
            int response = await OCCServices.AddtoCartPSO(obj);

            if (response.Equals(1))
            {
                DialogService.Toast("Added to cart");
                Clear();
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Resolves the clicked product to productCode and fills the shade picker for it.
        /// Direct-SKU mode works from the cached masters and shades in memory. SS and DS modes
        /// fetch shades online for the product and cache them. The product's entry must be in the
        /// list for its mode, or FirstOrDefault returns null.
        /// </summary>
        private async void TxtProduct_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (DealerInfo.OrderType == "R")
            {
                var v = e.View;
                var selectedText = (TextView)v;
                var products_found = products.Where(p => p.ToString().Equals(selectedText.Text));
                productCode = products_found.FirstOrDefault().PRODUCTCODE;

                DialogService.ShowLoading(Strings.SHADE_FETCHING_MSG);

                IEnumerable<SSShade> temp = new List<SSShade>();

                // The filtering runs on a pool thread, and the await is on the ContinueWith task,
                // so mastershades is set and the dialog hidden before the adapter is built below.
                await Task.Factory.StartNew(() =>
                {
                    // Example: masters (P1,S1), (P1,S1), (P1,S2), (P2,S3) and P1 picked → shade
                    // codes S1 and S2. Each is joined to its shades and de-duplicated by
                    // SHADECODE, giving two display strings.
                    var masters_temp = masters.Where(master => master.ProductCode.Equals(productCode)).ToList();
                    var shade_codes = masters_temp.GroupBy(x => x.ShadeCode).Select(y => y.First());

                    // SelectMany gathers every shade row whose SHADECODE matches each master's
                    // code; the GroupBy next drops repeat codes, and the final Distinct drops
                    // repeat strings.
                    temp = shade_codes.Distinct().SelectMany(master => shades.Where(shade => shade.SHADECODE.Equals(master.ShadeCode)));
                    var shades_ = temp.GroupBy(x => x.SHADECODE).Select(y => y.First());

                    mastershades = shades_.Select(p => p.ToString()).ToList();
                    mastershades = mastershades.Distinct().ToList();
                }).ContinueWith((arg) =>
                {
                    DialogService.HideLoading();
                });
                txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, mastershades);

                // Detaching before attaching keeps exactly one shade handler, however many product
                // clicks there are.
                txtShade.ItemClick -= TxtShade_ItemClick;
                txtShade.ItemClick += TxtShade_ItemClick;
            }
            else if (DealerInfo.OrderType == "SS")
            {
                // Emptying spectra_shade first means TxtShade_ItemClick only ever searches the
                // shades of the current product.
                spectra_shade.Clear();
                var v = e.View;
                var selectedText = (TextView)v;
                var products_found = spectra_prod.Where(p => p.ToString().Equals(selectedText.Text));
                productCode = products_found.FirstOrDefault().PRODUCTCODE;

                DialogService.ShowLoading(Strings.KEY_FETCHING_MSG);
                // Shades are fetched for this product's code; a null or empty reply shows an error
                // and leaves the previous shade adapter in place.
                List<SpectraShade> data = await OCCServices.getSSShade(productCode);
                if (data == null || data.Count == 0)
                {
                    DialogService.Toast(Strings.SHADE_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }

                foreach (SpectraShade obj in data)
                {
                    spectra_shade.Add(new SpectraShade()
                    {
                        DUMMYSHADE = obj.DUMMYSHADE,
                        KEY = obj.KEY,
                        ORIGINALSHADE = obj.ORIGINALSHADE,
                        SKUDESCRIPTION = obj.SKUDESCRIPTION
                    });
                }
                // The cached SpectraShade table is replaced with this product's shades only.
                db.DeleteAll<SpectraShade>();
                db.InsertAll(spectra_shade);

                // One entry per KEY; if two rows share key K1, only the first row's SKUDESCRIPTION
                // is shown. The shade click then finds the key by that description.
                var shades = spectra_shade.GroupBy(x => x.KEY).Select(y => y.First());

                txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, shades.Select(p => p.SKUDESCRIPTION).ToList());
                txtShade.ItemClick -= TxtShade_ItemClick;
                txtShade.ItemClick += TxtShade_ItemClick;
                DialogService.HideLoading();
            }
            else if (DealerInfo.OrderType == "DS")
            {
                // Same steps as the SS branch; the two modes share the getSSShade service.
                spectra_shade.Clear();
                var v = e.View;
                var selectedText = (TextView)v;
                var products_found = spectra_prod.Where(p => p.ToString().Equals(selectedText.Text));
                productCode = products_found.FirstOrDefault().PRODUCTCODE;

                DialogService.ShowLoading(Strings.KEY_FETCHING_MSG);
                List<SpectraShade> data = await OCCServices.getSSShade(productCode);
                if (data == null || data.Count == 0)
                {
                    DialogService.Toast(Strings.SHADE_ERROR_MSG);
                    DialogService.HideLoading();
                    return;
                }
                foreach (SpectraShade obj in data)
                {
                    spectra_shade.Add(new SpectraShade()
                    {
                        DUMMYSHADE = obj.DUMMYSHADE,
                        KEY = obj.KEY,
                        ORIGINALSHADE = obj.ORIGINALSHADE,
                        SKUDESCRIPTION = obj.SKUDESCRIPTION
                    });
                }
                db.DeleteAll<SpectraShade>();
                db.InsertAll(spectra_shade);

                var shades = spectra_shade.GroupBy(x => x.KEY).Select(y => y.First());

                txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, shades.Select(p => p.SKUDESCRIPTION).ToList());
                txtShade.ItemClick -= TxtShade_ItemClick;
                txtShade.ItemClick += TxtShade_ItemClick;
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Turns the clicked shade or key into shadeCode or keyCode and fetches the packs for the
        /// selection. It then asks for rebates for all pack SKUs and binds the pack list. If the
        /// pack reply is null or empty, the form is cleared.
        /// </summary>
        private async void TxtShade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (DealerInfo.OrderType == "R")
            {
                var v = e.View;
                var selectedText = (TextView)v;

                // An entry of a single space is ignored, and nothing is fetched.
                if (selectedText.Text == " ")
                    return;

                // The match runs over the full shades list by ToString, so the first shade with
                // that display string supplies shadeCode.
                var filterData = shades.Where(s => s.ToString().Equals(selectedText.Text));
                shadeCode = filterData.FirstOrDefault().SHADECODE;

                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }

                DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);

                // Both codes go to the pack service. In direct-SKU mode keyCode still holds
                // whatever an earlier SS or DS click set, or null.
                packs = await OCCServices.getPSPacks(productCode, shadeCode, keyCode);

                // Clear here also replaces the null reply with an empty list, so add-to-cart finds
                // no packs.
                if (packs == null || packs.Count == 0)
                {
                    DialogService.Toast(Strings.PACK_ERROR_MSG);
                    DialogService.HideLoading();
                    Clear();
                    return;
                }

                DialogService.HideLoading();
                DialogService.ShowLoading(Strings.FETCH_REBATE_MSG);
                // Joins the pack SKU ids with commas and no spaces: ids A, B, C give "A,B,C". The
                // counter only keeps a comma off the front.
                StringBuilder sb = new StringBuilder();
                int i = 0;
                foreach (Pack p in packs)
                {
                    if (i == 0)
                        sb.Append(p.SKUID);
                    else
                        sb.Append("," + p.SKUID);

                    i++;
                }

                try
                {
                    var rebAmt = await OCCServices.getRebateData(productCode, sb.ToString());

                    DialogService.HideLoading();

                    if (rebAmt != null)
                    {
                        // Every RebateRoot is applied to every pack in turn, so the last root
                        // decides each pack's rebate. A pack found in the first root but missing
                        // from the second ends with 0.
                        foreach (RebateRoot reb in rebAmt)
                        {
                            foreach (Pack pck1 in packs)
                            {
                                try
                                {
                                    // Each pack takes the rebate entry of its own SKU; a pack with
                                    // no entry gets an error, and the catch sets its rebate to 0
                                    // instead of failing the whole list.
                                    pck1.rebateAmt = reb.rebates.First(r => r.material == pck1.SKUID).amount;

                                }
                                catch (Exception ex)
                                {
                                    pck1.rebateAmt = 0;
                                }
                            }
                        }
                    }
                    // The pack list is rebound and resized after rebates are set, so each row
                    // shows its rebate.
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception ex)
                {
                    //this caters rebate null or exception
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }
            else if (DealerInfo.OrderType == "SS")
            {
                // Spectra mode selects a key rather than a shade; the first spectra shade whose
                // SKUDESCRIPTION equals the clicked text supplies keyCode.
                var v = e.View;
                var selectedText = (TextView)v;

                if (selectedText.Text == " ")
                    return;

                var filterData = spectra_shade.Where(s => s.SKUDESCRIPTION.Equals(selectedText.Text));
                keyCode = filterData.FirstOrDefault().KEY;

                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                    return;
                }

                DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);

                // shadeCode is not set in this mode, so the call passes whatever the last
                // direct-SKU shade click left, or null.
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
                StringBuilder sb = new StringBuilder();
                int i = 0;
                // Same comma-joined SKU list as the direct-SKU branch, e.g. "A,B,C".
                foreach (Pack p in packs)
                {
                    if (i == 0)
                        sb.Append(p.SKUID);
                    else
                        sb.Append("," + p.SKUID);

                    i++;
                }

                try
                {
                    var rebAmt = await OCCServices.getRebateData(productCode, sb.ToString());

                    DialogService.HideLoading();

                    if (rebAmt != null)
                    {
                        // As in the direct-SKU branch, later rebate roots overwrite earlier ones
                        // for the same pack.
                        foreach (RebateRoot reb in rebAmt)
                        {
                            foreach (Pack pck1 in packs)
                            {
                                try
                                {
                                    pck1.rebateAmt = reb.rebates.First(r => r.material == pck1.SKUID).amount;

                                }
                                catch (Exception ex)
                                {
                                    pck1.rebateAmt = 0;
                                }
                            }
                        }
                    }
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception ex)
                {
                    //this caters rebate null or exception
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }
            else if (DealerInfo.OrderType == "DS")
            {
                // Designer mode repeats the spectra steps exactly, searching the same
                // spectra_shade list by SKUDESCRIPTION.
                var v = e.View;
                var selectedText = (TextView)v;

                if (selectedText.Text == " ")
                    return;

                var filterData = spectra_shade.Where(s => s.SKUDESCRIPTION.Equals(selectedText.Text));
                keyCode = filterData.FirstOrDefault().KEY;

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
                StringBuilder sb = new StringBuilder();
                int i = 0;
                // Builds the same comma-joined SKU id list for the rebate request.
                foreach (Pack p in packs)
                {
                    if (i == 0)
                        sb.Append(p.SKUID);
                    else
                        sb.Append("," + p.SKUID);

                    i++;
                }

                try
                {
                    var rebAmt = await OCCServices.getRebateData(productCode, sb.ToString());

                    DialogService.HideLoading();

                    if (rebAmt != null)
                    {
                        // A pack with no rebate entry in a root gets 0 from the catch below, as in
                        // the other branches.
                        foreach (RebateRoot reb in rebAmt)
                        {
                            foreach (Pack pck1 in packs)
                            {
                                try
                                {
                                    pck1.rebateAmt = reb.rebates.First(r => r.material == pck1.SKUID).amount;

                                }
                                catch (Exception ex)
                                {
                                    pck1.rebateAmt = 0;
                                }
                            }
                        }
                    }
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
                catch (Exception ex)
                {
                    //this caters rebate null or exception
                    DialogService.HideLoading();
                    lstPacks.Adapter = new PackListPSOAdapter(packs);
                    GetListViewSize(lstPacks);
                }
            }
        }

        /// <summary>
        /// Resets only the on-screen form; no cart service is called, so the server cart keeps its
        /// entries.
        /// </summary>
        private void BtnClearCart_Click(object sender, EventArgs e)
        {
            Clear();
        }
        /// <summary>
        /// Empties the product text, which also fires the TextChanged handler and clears the shade.
        /// Replaces packs with a new empty list so add-to-cart finds no quantities, then rebinds
        /// and resizes the pack list. The product adapter is kept.
        /// </summary>
        private void Clear()
        {
            txtProduct.Text = string.Empty;
            txtShade.Adapter = null;
            packs = new List<Pack>();
            txtShade.Text = string.Empty;
            lstPacks.Adapter = new PackListPSOAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Sets the list's height to fit every row: the measured row heights plus one divider
        /// between each pair of rows. Example: 3 rows of 120 px with 2 px dividers give 360 + 2 × 2
        /// = 364 px. With no adapter it returns without changing anything.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                //do nothing
                return;
            }
            //set listAdapter in loop for getting final size
            int totalHeight = 0;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                // A null convertView makes the adapter build a fresh row view each time, which is
                // measured and then discarded.
                View listItem = myListAdapter.GetView(size, null, myListView);
                // A measure spec of 0 means UNSPECIFIED with size 0, so each row reports its
                // natural height without limits.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            //setting listview item in adapter
            ViewGroup.LayoutParams params_ = myListView.LayoutParameters;
            // Dividers sit only between rows, hence Count − 1 of them.
            params_.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = params_;
        }
    }
}
