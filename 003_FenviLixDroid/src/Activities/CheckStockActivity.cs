/*
 * Runs a stock lookup screen as a Xamarin.Forms page renderer that inflates a native Android
 * layout. The user picks a product, then one of its shades, and the packs returned for that pair
 * are listed. Init loads products, shades and product-shade links from local SQLite, and fetches
 * and stores a table through IFetchData only when that table is empty. Picking a product sets
 * productCode and fills the shade suggestions; picking a shade sets shadeCode and fetches packs
 * through OrderBookingService. Each pack list change is followed by GetListViewSize so the list's
 * height matches its rows, and the clear button resets both fields and the list.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using FenviLix.Droid.Adapters;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.ComponentModel;
using Android.Text;
using Java.Lang;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Graphics;
using System.Timers;
using System.Collections;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;


namespace FenviLix.Droid.Activities
{
    [Activity(Label = "CheckStockActivity")]
    public class CheckStockActivity : PageRenderer
    {


        AutoCompleteTextView txtShade;
        AutoCompleteTextView txtProduct;
        ListView lstPacks;

        View orderView;
        Button btnClearCart;
        Button packPkr;
        Android.Support.V7.Widget.Toolbar toolbar;




        /// <summary>
        /// Packs currently shown; replaced by each fetch and emptied by Clear.
        /// </summary>
        List<Pack> packs = new List<Pack>();
        List<CartItem> items;
        DatabaseService dbService;
        AppCompatActivity activity;
        SQLiteConnection db;
        /// <summary>
        /// Shade labels offered for the selected product, rebuilt on every product selection.
        /// </summary>
        List<string> mastershades;
        /// <summary>
        /// Product-to-shade links used to narrow the shades to those of the chosen product.
        /// </summary>
        List<ProductShadeMaster> masters;
        List<Product> products;
        List<Shade> shades;

        List<CartItem> cartItems;


        /// <summary>
        /// Set by a product selection and read when a shade is chosen, so a shade pick fetches
        /// packs for the most recently picked product.
        /// </summary>
        string productCode;
        /// <summary>
        /// Set from the selected shade's SHADECODE before the connectivity check, so it changes
        /// even when no fetch follows.
        /// </summary>
        string shadeCode = string.Empty;
        string dealerCode = string.Empty;

        bool IsOrderPage = true;



        public CheckStockActivity()
        {
            dbService = new DatabaseService();

            // The local database named dealerapp holds the cached products, shades and
            // product-shade links that Init reads.
            db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            GAService.GetGASInstance().Track_App_Page("Check Stock");
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = this.Context as AppCompatActivity;
            // Inflated without a parent; it becomes a child only through AddView below and is
            // sized in OnLayout.
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.CheckStock, null, false);

            toolbar = orderView.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.orderCartToolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            // The toolbar becomes the activity's action bar, so the back arrow set above acts as
            // the up button.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            // Views must be looked up before handlers are attached and before Init, which uses
            // txtProduct and txtShade.
            SetupUserInterface();
            SetupEventHandlers();

            AddView(orderView);



            // Init contains no await, so it runs to completion here on the UI thread, including
            // any IFetchData calls, before this method returns.
            Init();


        }
        /// <summary>
        /// For each table, rows already in SQLite are used when present; otherwise the data is
        /// fetched and inserted in one transaction, so a fetch happens only while that table is
        /// empty.
        /// </summary>
        private async Task Init()
        {
            cartItems = new List<CartItem>();


            products = new List<Product>();
            TableQuery<Product> productQuery = db.Table<Product>();
            if (productQuery.Count() <= 0)
            {
                products = DependencyService.Get<IFetchData>().getProducts() ?? new List<Product>();
                if (products != null)
                {
                    db.InsertAll(products, true);
                }
            }
            else
            {
                products = productQuery.ToList();
            }

            shades = new List<Shade>();
            TableQuery<Shade> shade = db.Table<Shade>();
            if (shade.Count() <= 0)
            {
                shades = DependencyService.Get<IFetchData>().getShades();
                if (shades != null)
                {
                    db.InsertAll(shades, true);
                }
            }
            else
            {
                shades = shade.ToList();
            }

            masters = new List<ProductShadeMaster>();
            TableQuery<ProductShadeMaster> master = db.Table<ProductShadeMaster>();
            if (master.Count() <= 0)
            {
                masters = DependencyService.Get<IFetchData>().getMasters();
                if (masters != null)
                {
                    // The last sync date is recorded only when the links are fetched rather than
                    // read from the cache.
                    DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
                    db.InsertAll(masters, true);
                }
            }
            else
            {
                masters = master.ToList();
            }


            // One product per PRODUCTCODE is kept, and its ToString text becomes the suggestion;
            // TxtProduct_ItemClick matches the chosen text against the same ToString, so both must
            // produce identical strings.
            var newBag = from p in products group p by p.PRODUCTCODE into g select g.First();
            txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line,
                newBag.Select(p => "" + p).ToList());



            txtProduct.ItemClick += TxtProduct_ItemClick;
            txtProduct.Touch += (object sender, View.TouchEventArgs args) =>
            {
                if (args.Event.Action == MotionEventActions.Up)
                {
                    // Index 2 of the compound drawables is the right-hand one; a release within
                    // its width of the field's right edge opens the full suggestion list, so the
                    // field needs a right drawable.
                    if (args.Event.RawX >= (txtProduct.Right - txtProduct.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        txtProduct.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;

            };

            txtProduct.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
            {
               
                // Only an emptied product field clears the shade text and its suggestions, so no
                // shade of the earlier product stays offered; any non-empty text leaves the shade
                // field alone.
                if (args.Text.Any())
                {
                    return;
                }

                else
                {
                    txtShade.Text = "";
                    txtShade.Adapter = new ArrayAdapter<string>(
                          base.Context, Android.Resource.Layout.SimpleDropDownItem1Line, new List<string>());
                }
            };

            // Same right-drawable tap handling as the product field.
            txtShade.Touch += (object sender, View.TouchEventArgs args) =>
            {
                if (args.Event.Action == MotionEventActions.Up)
                {
                    if (args.Event.RawX >= (txtShade.Right - txtShade.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        txtShade.ShowDropDown();
                        args.Handled = true;
                    }

                }
                args.Handled = false;

            };
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// The inflated view is a manually added child, so it is measured and placed here at the
        /// renderer's full size; for l=0 and r=1080 it gets an exact 1080-pixel width spec and is
        /// laid out from 0 to 1080.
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

        private void SetupUserInterface()
        {

            txtShade = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtShade);
            lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstCheckPacks);

            txtProduct = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtProduct);
            packPkr = orderView.FindViewById<Button>(Resource.Id.pkrPack);
            btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
            GetListViewSize(lstPacks);

        }

        private void SetupEventHandlers()
        {

            btnClearCart.Click += BtnClearCart_Click;
        }

        /// <summary>
        /// Resolves the product from the tapped text, then builds its shade list on a background
        /// task; the await covers the continuation too, so mastershades is final before it is bound
        /// below.
        /// </summary>
        private async void TxtProduct_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            View view = e.View;
            var selectedText = view as TextView;
            IEnumerable<Product> results = from s in products
                                           where s.ToString().Equals(selectedText.Text)
                                           select s;
            productCode = results.FirstOrDefault().PRODUCTCODE;

            DialogService.ShowLoading("Fetching shades...");
            IEnumerable<Shade> se1 = new List<Shade>();
            await Task.Factory.StartNew(() =>
            {


                // Links for the product are reduced to one per ShadeCode, each is joined to its
                // matching shades, and those shades are again reduced to one per SHADECODE before
                // becoming label strings.
                var newmasters = masters.Where(master => master.ProductCode.Equals(productCode)).ToList();

                var newbag = from n in newmasters
                             group n by n.ShadeCode into g
                             select g.First();

                se1 = newbag.Distinct().SelectMany(master => shades.Where(shade => shade.SHADECODE.Equals(master.ShadeCode)));

                var s1 = from shade in se1
                         group shade by shade.SHADECODE into g
                         select g.First();

                mastershades = s1.Select(p => "" + p).ToList();
                mastershades = mastershades.Distinct().ToList();

            }).ContinueWith(arg =>
            {
                // A failure in the background work leaves an empty shade list instead of a stale
                // one; the loading dialog is hidden in either case.
                if (arg.Exception != null)
                {
                    mastershades = new List<string>();
                }

                DialogService.HideLoading();

            });


            txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, mastershades);



            // Removing before adding keeps exactly one subscription, even though this runs on
            // every product selection.
            txtShade.ItemClick -= TxtShade_ItemClick;
            txtShade.ItemClick += TxtShade_ItemClick;


        }

        /// <summary>
        /// Looks up the shade by its label, requires a connection, then fetches packs for
        /// productCode and shadeCode and rebinds the list.
        /// </summary>
        private async void TxtShade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            View view = e.View;
            var selectedText = view as TextView;
            if (selectedText.Text == " ")
                return;
            IEnumerable<Shade> results = from s in shades
                                         where s.ToString().Equals(selectedText.Text)
                                         select s;
            shadeCode = results.FirstOrDefault().SHADECODE;
            if (!ConnectivityService.IsConnected)
            {
                // Without a connection a two-second toast is shown and the current pack list is
                // kept.
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }

            DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);

            packs = await OrderBookingService.GetPackAsync(productCode, shadeCode);


            DialogService.HideLoading();

            lstPacks.Adapter = new Adapters.PackListQueryAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Emptying the product text also fires the TextChanged handler, which clears the shade
        /// field; the shade suggestions are then dropped and Clear empties the pack list.
        /// </summary>
        private void BtnClearCart_Click(object sender, EventArgs e)
        {
            txtProduct.Text = string.Empty;
            
            txtShade.Adapter = null;
            Clear();
        }

        private void Clear()
        {
            packs = new List<Pack>();
            txtShade.Text = string.Empty;
            // An adapter over the empty list replaces the old one so no rows remain, and the
            // height is recomputed for zero rows.
            lstPacks.Adapter = new Adapters.PackListQueryAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Sets the list's height to the sum of its rows' measured heights plus one divider between
        /// each pair, so every row shows without scrolling; e.g. three 100-pixel rows with 2-pixel
        /// dividers give 300 + 2 × 2 = 304. Returns without change when no adapter is set.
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
                // Measure(0, 0) passes unspecified specs, so each row reports its natural height.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            ViewGroup.LayoutParams par = myListView.LayoutParameters;
            par.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = par;
        }
    }
}
