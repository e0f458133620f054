/*
 * Renders a Xamarin.Forms page on Android as an inflated native screen where a dealer picks a
 * product, then a shade, enters quantities on the packs offered for that pair, and adds them to a
 * cart. OnElementChanged inflates the layout, finds the views, wires the handlers and builds the
 * dealer picker, then starts Init. Init loads products, shades and product-shade links from local
 * SQLite, seeding empty tables from IFetchData, runs the SKU delta sync when due, gets a cart id
 * and fills the product box and history list. The product handler narrows shades through the link
 * rows, and the shade handler fetches packs and in-bill schemes online, all sharing the products,
 * shades, masters, packs and cartItems fields. Add to cart either saves to the local and remote
 * cart or, outside order mode, keeps the items for the template page.
 */
using Android.App;
using Android.Support.V7.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ActionBarDrawerToggle = Android.Support.V7.App.ActionBarDrawerToggle;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using ImageButton = Android.Widget.ImageButton;
using View = Android.Views.View;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Android.Widget;
using Android.Views;
using FenviLix.Services;
using System.Collections.Generic;
using System.Linq;
using FenviLix.Models.HybrisDataModels;
using Android.Support.V7.App;
using System;
using System.Threading.Tasks;
using SQLite;
using Android.Text;
using System.ComponentModel;
using FenviLix.Droid.Activities;

namespace FenviLix.Droid
{
    /// <summary>
    /// Replaces the Forms page content with a native view tree; the element is cast to
    /// OrderLandingPage, whose OrderPage flag picks between booking and template mode.
    /// </summary>
    public class OrderBookingActivity : PageRenderer
    {
        AutoCompleteTextView txtShade;
        AutoCompleteTextView txtProduct;
        ListView lstPacks;
        Button btnViewCart;
        Button btnAddtoCart;
        Button btnClearCart;
        Android.Views.View orderView;
        ImageButton btnMenu;
        ImageView btnInBill;
        NumberPicker pkr;
        Button btnPicker;
        Toolbar toolbar;
        /// <summary>
        /// Rows shown in the recent-history list, filled by PopulateHistoryList.
        /// </summary>
        List<CartItem> items;
        ListView listV;
        TextView txtDealerName;

        DatabaseService dbService;
        HistoryListAdapter listAdapter;
        AppCompatActivity activity;
        SQLiteConnection db;

        /// <summary>
        /// Display strings of the shades linked to the selected product, used as the shade
        /// drop-down source.
        /// </summary>
        List<string> mastershades;
        /// <summary>
        /// Product-shade link rows; UpdateSyncData appends newly created links here as well as to
        /// the table.
        /// </summary>
        List<ProductShadeMaster> masters;
        List<Product> products;
        List<Shade> shades;
        /// <summary>
        /// Starts as an empty list; replaced by each pack fetch and reset to empty by Clear.
        /// </summary>
        List<Pack> packs = new List<Pack>();
        /// <summary>
        /// Created in Init, so adding to the cart relies on Init having run; in order mode it is
        /// emptied after each upload, otherwise it keeps growing and is handed to SaveTemplatePage.
        /// </summary>
        List<CartItem> cartItems;

        /// <summary>
        /// Set when a product is chosen and read when a shade is chosen, so shade lookups use the
        /// last picked product.
        /// </summary>
        string productCode;
        string shadeCode = string.Empty;
        string dealerCode = string.Empty;

        /// <summary>
        /// Defaults to order mode until the element reports its OrderPage flag.
        /// </summary>
        bool IsOrderPage = true;

        /// <summary>
        /// All methods share this one connection to the "dealerapp" database obtained from the
        /// platform ISQLite service.
        /// </summary>
        public OrderBookingActivity()
        {
            this.dbService = new DatabaseService();
            this.db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
        }

        /// <summary>
        /// SetupUserInterface must run before SetupEventHandlers and PopulatePicker, since both use
        /// the views it finds; Init is started without being awaited, so the screen is added and
        /// shown while data still loads.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            // The renderer's Context has to be an AppCompatActivity; otherwise activity is null
            // and the inflate call below throws.
            this.activity = this.Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.OrderLayout, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btnMenu);

            toolbar = (Android.Support.V7.Widget.Toolbar)orderView.FindViewById(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.ic_hamburger);
            // Making this toolbar the support action bar is what lets the hamburger navigation
            // icon and home-as-up settings apply to it.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            this.SetupUserInterface();
            this.SetupEventHandlers();
            this.PopulatePicker();

            this.AddView(orderView);
            this.Init();
        }

        /// <summary>
        /// Each of the three master tables follows one pattern: if the local table is empty, fetch
        /// the rows through IFetchData and insert them in one transaction, otherwise read the table
        /// into memory.
        /// </summary>
        private async Task Init()
        {
            cartItems = new List<CartItem>();
            products = new List<Product>();
            var productList = db.Table<Product>();
            // When the fetch returns null nothing is stored, so the table stays empty and the next
            // load fetches again.
            if (productList.Count() <= 0)
            {
                products = DependencyService.Get<IFetchData>().getProducts();
                if (products != null)
                {
                    db.InsertAll(products, runInTransaction: true);
                }
            }
            else
            {
                products = productList.ToList();
            }

            shades = new List<Shade>();
            var shadeList = db.Table<Shade>();
            if (shadeList.Count() <= 0)
            {
                shades = DependencyService.Get<IFetchData>().getShades();
                if (shades != null)
                {
                    db.InsertAll(shades, runInTransaction: true);
                }
            }
            else
            {
                shades = shadeList.ToList();
            }

            this.masters = new List<ProductShadeMaster>();
            var ProductShade = db.Table<ProductShadeMaster>();

            if (ProductShade.Count() <= 0)
            {
                masters = DependencyService.Get<IFetchData>().getMasters();

                if (masters != null)
                {
                    // The stored last-sync date is written before the first delta sync, so the
                    // sync starts from the date currently held in DealerInfo.
                    DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);

                    db.InsertAll(masters, runInTransaction: true);

                    // Runs right after seeding, and its new rows are appended to the lists just
                    // loaded.
                    await UpdateSyncData();
                }
            }
            else
            {
                this.masters = ProductShade.ToList();
            }

            DealerInfo.LastSyncDate = DependencyService.Get<ILoginInterface>().getLastSyncDate();
            // Because && binds tighter than ||, a sync runs when six or more days have passed
            // since the last one, or on any Sunday; for example, a last sync 7 days ago gives 7 >
            // 0 and 7 >= 6, so it syncs, while 3 days ago on a Tuesday does not.
            if ((DateTime.Now - DealerInfo.LastSyncDate).TotalDays > 0 && (DateTime.Now - DealerInfo.LastSyncDate).TotalDays >= 6 || DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
            {
                await UpdateSyncData();
            }
            DialogService.ShowLoading("Getting cart Info...");
            // A cart id is fetched only when none is held yet in the shared Values store.
            if (Values.Cart_ID == null || Values.Cart_ID.Equals(string.Empty))
            {
                Values.Cart_ID = await GetCartID();
            }
            DialogService.HideLoading();

            List<STRLOC_PRIORITY> data = new List<STRLOC_PRIORITY>();
            var strProductList = db.Table<STRLOC_PRIORITY>();

            // Priority rows are seeded only when the table is empty and the device is online,
            // requesting the first 10 rows; offline, data stays an empty list.
            if (strProductList.Count() <= 0)
            {
                if (ConnectivityService.IsConnected)
                {
                    DialogService.ShowLoading(Strings.PRIORITY_FETCHING_MSG);
                    data = await OrderBookingService.GetRemoteDataAsync<STRLOC_PRIORITY>("STRLOC_PRIORITY?$top=10");
                    DialogService.HideLoading();
                }

                if (data != null)
                {
                    db.InsertAll(data, runInTransaction: true);
                }
            }
            else
            {
                data = strProductList.ToList();
            }

            // Keeps the first product per PRODUCTCODE so each code appears once; the drop-down
            // shows ToString values, which TxtProduct_ItemClick matches back to products.
            var PRODUCTCODE = from p in products
                              group p by p.PRODUCTCODE into g
                              select g.First();

            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, PRODUCTCODE.Select(p => p.ToString()).ToList());
            txtProduct.ItemClick += TxtProduct_ItemClick;

            // On finger-up, a tap whose raw X lies within the right compound drawable's width of
            // the view's right edge opens the list; for a 48 px icon and Right of 1000, taps at
            // 952 or more do.
            txtProduct.Touch += (object sender, View.TouchEventArgs args) =>
            {
                int padding = 10;
                if (args.Event.Action == Android.Views.MotionEventActions.Up)
                {
                    // Index 2 of the compound drawables is the right-hand one (left, top, right,
                    // bottom).
                    padding = txtProduct.GetCompoundDrawables().ElementAt(2).Bounds.Width();
                    if (args.Event.RawX >= (txtProduct.Right - padding))
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }
                }

                args.Handled = false;
            };

            // Only emptying the product box resets the shades; any non-empty text returns at once
            // and leaves the shade list as it is.
            txtProduct.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
            {
                if (args.Text.Any())
                {
                    return;
                }
                txtShade.Text = "";
                txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, new List<string>());
            };

            // Same icon-tap test as the product box, applied to the shade box's right drawable.
            txtShade.Touch += (object sender, View.TouchEventArgs args) =>
            {
                int padding = 10;
                if (args.Event.Action == Android.Views.MotionEventActions.Up)
                {
                    padding = txtShade.GetCompoundDrawables().ElementAt(2).Bounds.Width();
                    if (args.Event.RawX >= (txtShade.Right - padding))
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }
                }

                args.Handled = false;
            };
            txtDealerName.Text = DealerInfo.displayName;

            // Started without awaiting; the history list fills in once its query completes.
            this.PopulateHistoryList();
            Values.IsOrderPageOpen = false;

        }

        /// <summary>
        /// Sorts each updated SKU by APPROVAL and STATUS: approved and Created goes to the insert
        /// lists, approved and Modified to the update lists, UNAPPROVED to links to delete, and any
        /// other combination is ignored. Each approved SKU yields one link, one product and one
        /// shade, with SHADEALIAS copied from SHADENAME.
        /// </summary>
        public async Task UpdateSyncData()
        {
            DialogService.ShowLoading("Updating SKU Master");
            var sku_master = await OCCServices.getUpdatedSKUs();

            if (sku_master != null)
            {
                List<ProductShadeMaster> new_ProdShadeMaster = new List<ProductShadeMaster>();
                List<Product> new_product = new List<Product>();
                List<Shade> new_shade = new List<Shade>();

                List<ProductShadeMaster> edited_ProdShadeMaster = new List<ProductShadeMaster>();
                List<Product> edited_product = new List<Product>();
                List<Shade> edited_shade = new List<Shade>();
                List<ProductShadeMaster> Prod_toBeDel = new List<ProductShadeMaster>();

                foreach (var sku in sku_master)
                {
                    if (sku.APPROVAL == "APPROVED" && sku.STATUS == "Created")
                    {
                        new_ProdShadeMaster.Add(
                            new ProductShadeMaster
                            {
                                ProductCode = sku.PRODUCTCODE,
                                ShadeCode = sku.SHADECODE
                            });

                        new_product.Add(
                            new Product
                            {
                                PRODUCTCODE = sku.PRODUCTCODE,
                                PRODUCTALIAS = sku.PRODUCTALIAS
                            });

                        new_shade.Add(
                            new Shade
                            {
                                SHADECODE = sku.SHADECODE,
                                SHADENAME = sku.SHADENAME,
                                SHADEALIAS = sku.SHADENAME
                            });
                    }
                    else if (sku.APPROVAL == "APPROVED" && sku.STATUS == "Modified")
                    {
                        edited_ProdShadeMaster.Add(
                            new ProductShadeMaster
                            {
                                ProductCode = sku.PRODUCTCODE,
                                ShadeCode = sku.SHADECODE
                            });

                        edited_product.Add(
                            new Product
                            {
                                PRODUCTCODE = sku.PRODUCTCODE,
                                PRODUCTALIAS = sku.PRODUCTALIAS
                            });

                        edited_shade.Add(
                            new Shade
                            {
                                SHADECODE = sku.SHADECODE,
                                SHADENAME = sku.SHADENAME,
                                SHADEALIAS = sku.SHADENAME
                            });
                    }
                    else if (sku.APPROVAL == "UNAPPROVED")
                    {
                        Prod_toBeDel.Add(
                            new ProductShadeMaster
                            {
                                ProductCode = sku.PRODUCTCODE,
                                ShadeCode = sku.SHADECODE
                            });
                    }
                }
                // New rows join the in-memory lists before the writes so drop-downs built later
                // include them; modified and deleted rows change only in the database and show up
                // in memory after the next load reads the tables.
                try
                {
                    masters.AddRange(new_ProdShadeMaster);
                    products.AddRange(new_product);
                    shades.AddRange(new_shade);
                    db.InsertAll(new_ProdShadeMaster, runInTransaction: true);
                    // Products are inserted with the OR REPLACE conflict clause, while links and
                    // shades use a plain insert.
                    db.InsertAll(new_product, "OR REPLACE", runInTransaction: true);
                    db.InsertAll(new_shade, runInTransaction: true);
                    db.UpdateAll(edited_ProdShadeMaster, runInTransaction: true);
                    db.UpdateAll(edited_product, runInTransaction: true);
                    db.UpdateAll(edited_shade, runInTransaction: true);
                    // Each unapproved link is removed by matching both its product and shade code
                    // through bound parameters.
                    foreach (var link in Prod_toBeDel) db.Execute("DELETE FROM ProductShadeMaster WHERE ProductCode = ? AND ShadeCode = ?", link.ProductCode, link.ShadeCode);
                }
                catch (Exception e)
                {
                    // Any failure in the writes hides the loader and returns before the sync date
                    // is moved.
                    DialogService.HideLoading();
                    return;
                }
                // The sync date advances only when the writes above succeeded, so a failed sync
                // is fetched again on the next load.
                DealerInfo.LastSyncDate = DateTime.Now;
                DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
            }
            // Also reached when the SKU fetch returns null, so the loader never stays up.
            DialogService.HideLoading();
        }


        /// <summary>
        /// Returns the dealer's existing cart id, creating a cart when none exists; "0" means no
        /// cart could be made, and BtnAddtoCart treats "0" like a missing id and asks again.
        /// </summary>
        private async Task<string> GetCartID()
        {
            var id = await OCCServices.getCartID();

            if (id == null)
            {
                var data = await OCCServices.createCart();
                if (data == null)
                {
                    return "0";
                }
                return data.code;
            }
            return id;
        }

        /// <summary>
        /// Reads on a background task the five newest CartItem rows whose Parent is the history
        /// tag, ordered by Date descending, then binds them and grows the list to its full height.
        /// </summary>
        private async Task PopulateHistoryList()
        {
            await Task.Factory.StartNew(() =>
            {
                items = db.Table<CartItem>().Where(item => item.Parent.Equals(Strings.HISTORY_TAG)).OrderByDescending(item => item.Date).Take(5).ToList();
            });
            listAdapter = new HistoryListAdapter(this.activity, items);
            listV.Adapter = listAdapter;
            this.GetListViewSize(listV);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Forms sets the "Renderer" property when it attaches this renderer, which is the
            // point where the element's OrderPage flag is read into IsOrderPage.
            if (e.PropertyName == "Renderer")
            {
                IsOrderPage = ((OrderLandingPage)Element).OrderPage;
            }
        }

        /// <summary>
        /// The inflated view is measured exactly to the renderer's bounds and placed at its origin
        /// so it fills the page; bounds 0 to 1080 wide give a 1080 px width.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        /// <summary>
        /// One picker holding the sister dealer codes is built once and reused by every dealer
        /// dialog; with three dealers the values run 0 to 2, and the button starts with the current
        /// dealer code.
        /// </summary>
        void PopulatePicker()
        {
            List<string> arr = SharedClass.GetSisterDealers();
            pkr = new NumberPicker(activity);
            pkr.MinValue = 0;
            // With one dealer the picker has a single fixed entry.
            pkr.MaxValue = arr.Count - 1;
            pkr.SetDisplayedValues(arr.ToArray());
            pkr.ShowDividers = ShowDividers.Middle;
            btnPicker.Text = DealerInfo.dealerCode;
        }

        /// <summary>
        /// Any failure while finding views shows a toast and leaves the later fields unset; the
        /// resize call returns at once here because lstPacks has no adapter yet.
        /// </summary>
        void SetupUserInterface()
        {
            try
            {
                txtShade = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtShade);
                lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstPacks);
                btnViewCart = orderView.FindViewById<Button>(Resource.Id.btnViewCart);
                txtProduct = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtProduct);
                btnAddtoCart = orderView.FindViewById<Button>(Resource.Id.btnAddtoCart);
                btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
                txtDealerName = orderView.FindViewById<TextView>(Resource.Id.txtDealerName);
                btnInBill = orderView.FindViewById<ImageView>(Resource.Id.btnIBScheme);
                btnPicker = orderView.FindViewById<Button>(Resource.Id.pkrShowPopup);
                btnPicker.SetTextColor(Colors.orange.ToAndroid());
                listV = orderView.FindViewById<ListView>(Resource.Id.m_history_listV);

                this.GetListViewSize(lstPacks);
            }
            catch (Exception e)
            {
                DialogService.Toast("Cannot load Order Page now. Pls try again later.", 2000);
            }


        }

        void SetupEventHandlers()
        {
            this.btnViewCart.Click += BtnViewCart_Click;
            this.btnAddtoCart.Click += BtnAddtoCart_Click;
            this.btnClearCart.Click += BtnClearCart_Click;
            // Toggles the master-detail flyout of the current order main page.
            this.btnMenu.Click += (sender, e) =>
            {
                ((MasterDetailPage)OrderMainPage.Current).IsPresented = !((MasterDetailPage)OrderMainPage.Current).IsPresented;
            };
            this.btnInBill.Click += (sender, e) =>
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new InBillSchemePage(true));
            };

            // A new dialog is built on each click but holds the same picker view, so both buttons
            // detach the picker from its parent before it can be shown again.
            btnPicker.Click += (sender, e) =>
            {
                AlertDialog.Builder dialog = new AlertDialog.Builder(activity);
                dialog.SetTitle("Dealers");
                dialog.SetView(pkr);
                dialog.SetPositiveButton("OK", async (a, b) =>
                {
                    var vg = pkr.Parent as ViewGroup;
                    if (vg != null)
                    {
                        vg.RemoveView(pkr);
                    }
                    dialog.Dispose();
                    // The picker value indexes the displayed strings, so with values ["A","B"] and
                    // Value 1 the chosen dealer is "B"; the cart id is then looked up for that
                    // dealer.
                    dealerCode = pkr.GetDisplayedValues()[pkr.Value];
                    DealerInfo.dealerCode = dealerCode;
                    btnPicker.Text = dealerCode;
                    Values.Cart_ID = await GetCartID();

                });
                dialog.SetNegativeButton("Cancel", (a, b) =>
                {
                    var vg = pkr.Parent as ViewGroup;
                    if (vg != null)
                    {
                        vg.RemoveView(pkr);
                    }
                });
                // Not cancelable, so the dialog closes only through OK or Cancel, both of which
                // detach the picker.
                dialog.SetCancelable(false);
                dialog.Show();
            };
        }

        /// <summary>
        /// Maps the clicked text to a product code, then on a background task keeps the links for
        /// that product with one per shade code, joins them to shades by code and keeps one display
        /// string per shade; links (P1,S1), (P1,S1), (P1,S2) give S1 and S2.
        /// </summary>
        async void TxtProduct_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var view = e.View;
            var selectedText = (TextView)view;

            var selectedProduct = products.Where(p => p.ToString().Equals(selectedText.Text));
            productCode = selectedProduct.FirstOrDefault().PRODUCTCODE;
            DialogService.ShowLoading("Fetching shades...");

            IEnumerable<Shade> temp = new List<Shade>();

            // Awaiting the continuation makes the adapter wait until both the shade query and the
            // loader hiding have finished.
            await Task.Factory.StartNew(() =>
            {
                var temp2 = from master in masters.Where(master => master.ProductCode.Equals(productCode)).ToList()
                            group master by master.ShadeCode into x
                            select x.First();

                temp = from master in temp2.Distinct()
                       from shade in shades.Where(shade => shade.SHADECODE.Equals(master.ShadeCode))
                       select shade;


                var shadecode = from shade in temp
                                group shade by shade.SHADECODE into x
                                select x.First();

                mastershades = shadecode.Select(p => p.ToString()).ToList();
                mastershades = mastershades.Distinct().ToList();
            }).ContinueWith((arg) => DialogService.HideLoading());

            this.txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, mastershades);
            // Removing before adding keeps exactly one shade handler subscribed however many
            // products are picked.
            this.txtShade.ItemClick -= TxtShade_ItemClick;
            this.txtShade.ItemClick += TxtShade_ItemClick;
        }

        /// <summary>
        /// Ignores a blank single-space entry, maps the text to a shade code and needs a
        /// connection; fetches packs for the current product and shade, clearing the view when none
        /// come back, then fetches in-bill schemes and marks each pack whose ToString equals a
        /// scheme's Matnr, copying the scheme details onto it.
        /// </summary>
        async void TxtShade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var view = e.View;
            var selectedText = (TextView)view;

            if (selectedText.Text == " ")
            {
                return;
            }

            var selectedShade = shades.Where(s => s.ToString().Equals(selectedText.Text));
            shadeCode = selectedShade.FirstOrDefault().SHADECODE;

            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }

            DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);
            packs = await OCCServices.getPacks(productCode, shadeCode);
            if (packs == null || packs.Count == 0)
            {
                DialogService.Toast("Cannot fetch packs now. Please try again later.", 2000);
                DialogService.HideLoading();
                Clear();
                return;
            }
            DialogService.HideLoading();

            //Get Inbill Schemes
            DialogService.ShowLoading("Fetching Schemes");
            var inBillPacks = await ReportServices.GetInBillForOderAsync(productCode, shadeCode);
            DialogService.HideLoading();
            if (inBillPacks != null)
            {
                foreach (var scheme in inBillPacks)
                {
                    foreach (var pack in packs)
                    {
                        if (pack.ToString().Equals(scheme.Matnr))
                        {
                            pack.isInBillScheme = true;
                            pack.SchemeDescription = scheme.SchemeDescription;
                            pack.Matnr = scheme.Matnr;
                            pack.ValidFrom = scheme.ValidFrom;
                            pack.ValidTo = scheme.ValidTo;
                            pack.Amount = scheme.Amount;
                            pack.ScaleQuantity = scheme.ScaleQuantity;
                        }
                    }
                }
            }
            // The list is rebound and resized so every pack row shows, scheme-marked packs
            // included.
            lstPacks.Adapter = new PackListAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// In order mode logs an analytics event and opens the cart page; otherwise opens the
        /// template page with the items gathered so far.
        /// </summary>
        void BtnViewCart_Click(Object sender, System.EventArgs e)
        {
            if (IsOrderPage)
            {
                GAService.GetGASInstance().Track_App_Event("Click", "Order Cart");
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OrderCartPage());
            }
            else
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new SaveTemplatePage(cartItems));
            }
        }

        /// <summary>
        /// Empties the product box and shade drop-down, then drops packs and any entered quantities
        /// through Clear.
        /// </summary>
        void BtnClearCart_Click(Object sender, System.EventArgs e)
        {
            txtProduct.Text = string.Empty;
            txtShade.Adapter = null;
            this.Clear();
        }

        /// <summary>
        /// Packs with a quantity above zero each become one CartItem in PCS units, with the
        /// confirmed quantity equal to the entered one, action ADD and the current time; quantities
        /// 2, 0 and 5 give two items.
        /// </summary>
        async void BtnAddtoCart_Click(Object sender, System.EventArgs e)
        {
            if (packs == null)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG, 2000);
                return;
            }

            DialogService.ShowLoading("Adding products to cart...");
            // An empty, missing or "0" cart id triggers a fresh lookup before items are added.
            if (Values.Cart_ID == "" || Values.Cart_ID == null || Values.Cart_ID == "0")
            {
                Values.Cart_ID = await GetCartID();
            }

            // This query is lazy, so Count and the loop below each re-run it over the current
            // packs.
            var validPacks = packs.Where(p => p.QUANTITY > 0);
            if (validPacks.Count() <= 0)
            {
                DialogService.Toast(Strings.NO_PRODUCT_MSG, 2000);
                DialogService.HideLoading();
                return;
            }

            foreach (var item in validPacks)
            {
                cartItems.Add(new CartItem()
                {
                    SKU_CODE = item.SKUID,
                    SKU_DESC = item.DESCRIPTION,
                    UNIT = "PCS",
                    QUANTITY = item.QUANTITY,
                    CONF_QUANTITY = item.QUANTITY,
                    CONVERSION = item.CONVERSION,
                    Amount = item.Amount,
                    Date = DateTime.Now,
                    Action = "ADD"
                });
            }
            // Only in order mode are items saved locally, sent to the remote cart and then removed
            // from cartItems.
            if (IsOrderPage)
            {
                this.dbService.AddToCart(cartItems);
                await OCCServices.updateCart(cartItems);
                cartItems.Clear();
            }

            DialogService.Toast("Added to cart", 2000);
            this.Clear();
            DialogService.HideLoading();
        }

        /// <summary>
        /// Replacing packs with a new empty list drops all entered quantities; rebinding and
        /// resizing shrink the pack list to match.
        /// </summary>
        void Clear()
        {
            packs = new List<Pack>();
            txtShade.Text = string.Empty;
            lstPacks.Adapter = new PackListAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Sums the measured height of every row plus one divider between each pair of rows and
        /// sets it as the list height; three 120 px rows with 2 px dividers give 360 + 4 = 364.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
                return;
            //set listAdapter in loop for get final size
            int totalHeight = 0;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                View listItem = myListAdapter.GetView(size, null, myListView);
                // A measure spec of 0 is UNSPECIFIED with size 0, so each row reports its natural
                // height.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            var params_ = myListView.LayoutParameters;
            params_.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = params_;

        }

        /// <summary>
        /// Builds an active app-link entry for the order cart, with a title, description and a
        /// thumbnail loaded from the app icon file.
        /// </summary>
        private AppLinkEntry GetAppLink()
        {
            return new AppLinkEntry
            {
                Title = "myawaaz",
                Description = "myawaaz dealer app",
                AppLinkUri = new Uri(string.Format("http://www.dealerorders.example/ordercart", UriKind.RelativeOrAbsolute)),
                IsLinkActive = true,
                Thumbnail = ImageSource.FromFile("apicon.png")
            };
        }

        /// <summary>
        /// Hands the given entry to the current Forms application's AppLinks registry.
        /// </summary>
        public void RegisterLink(IAppLinkEntry appLink)
        {
            Xamarin.Forms.Application.Current.AppLinks.RegisterLink(appLink);
        }
    }
}
