/*
 * Builds a native Android screen inside a Xamarin.Forms page for adding paint packs to a cart
 * template. OnElementChanged inflates the layout, resolves views, wires handlers and the dealer
 * picker, then awaits Init. Init loads products, shades, product-shade masters and storage
 * priorities, using local SQLite when a table has rows and otherwise fetching remotely and
 * caching, then fills the product dropdown. Picking a product narrows shades through the masters;
 * picking a shade fetches packs and in-bill schemes. The add button turns packs with a quantity
 * into cart items sent to the page's template, sharing productCode, shadeCode, packs and cartItems
 * across handlers.
 */
namespace FenviLix.Droid
{
	using Android.Content;
	using Android.Support.V7.App;
	using Android.Views;
	using Android.Widget;
	using SQLite;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading.Tasks;
	using FenviLix.Services;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;
	using Button = Android.Widget.Button;
	using ListView = Android.Widget.ListView;
	using View = Android.Views.View;

	/// <summary>
	/// Renderer whose Element is an AddTemplatePage; all visible content is the inflated orderView,
	/// sized by OnLayout.
	/// </summary>
	public class AddTemplateActivity : PageRenderer
	{
		private AutoCompleteTextView txtShade, txtProduct;
		private ListView lstPacks;
		private Button btnViewTemplete, btnCreateTemplete, btnClearCart;
		/// <summary>
		/// Packs for the current product and shade; replaced on each shade pick, reset by Clear,
		/// and read by the add button for quantities.
		/// </summary>
		private List<Pack> packs = new List<Pack>();
		private Android.Views.View orderView;
		private ImageView btnInBill;
		/// <summary>
		/// shadeCode and productCode are set by the two dropdown click handlers and passed together
		/// to the pack and scheme lookups.
		/// </summary>
		private string shadeCode = string.Empty;
		private string productCode;
		/// <summary>
		/// Set from the picker's OK button and mirrored into DealerInfo.dealerCode.
		/// </summary>
		private string dealerCode = string.Empty;
		private NumberPicker pkr;
		private Button btnPicker;

		private Android.Support.V7.Widget.Toolbar toolbar;

		/// <summary>
		/// Up to five most recent history cart items, given to listAdapter in Init.
		/// </summary>
		List<CartItem> items;
		private TextView txtDealerName;
		bool IsOrderPage = true;
		/// <summary>
		/// Display strings for the shade dropdown, rebuilt on every product pick.
		/// </summary>
		private List<string> mastershades;
		private DatabaseService dbService;
		private HistoryListAdapter listAdapter;
        private AppCompatActivity activity;
        private SQLiteConnection db;
        private List<ProductShadeMaster> masters;
		private List<Product> products;
		private List<Shade> shades;
		/// <summary>
		/// Items gathered for the template; taken from the page in OnElementPropertyChanged, reset
		/// to empty in Init, and appended by the add button.
		/// </summary>
		private List<CartItem> cartItems;
		private AddTemplatePage page;
		CartTemplate cartTemplate;

		public AddTemplateActivity()
        {
            // The "dealerapp" connection is the local cache Init reads and fills.
            dbService = new DatabaseService();
            db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
        }

        /// <summary>
        /// Order matters: views are resolved before handlers and the picker use them, and Init runs
        /// last because it sets adapters on views found here.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
		{

			activity = Context as AppCompatActivity;
			// Inflated with attachToRoot false and attached only by AddView below.
			orderView = activity.LayoutInflater.Inflate(Resource.Layout.AddTemplateLayout, this, false);

			toolbar = orderView.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			toolbar.Title = "";
			toolbar.SetNavigationIcon(Resource.Drawable.back);
			activity.SetSupportActionBar(toolbar);
			activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

			SetupUserInterface();
			SetupEventHandlers();
            PopulatePicker();

            AddView(orderView);
			try
			{
				// Any exception from Init hides a loading dialog that may still be open and shows
				// the service error toast for 2000 ms.
				await Init();
			}
			catch (Exception ex)
			{
				DialogService.HideLoading();
				DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
			}
		}



		/// <summary>
		/// Each of the four reference tables follows the same rule: an empty local table is filled
		/// from a remote call and inserted with InsertAll(..., true), otherwise the cached rows are
		/// used, so only the first run needs the network.
		/// </summary>
		async Task Init()
		{
            // Newest five history items by Date, descending.
            items = db.Table<CartItem>().Where(item => item.Parent.Equals(Strings.HISTORY_TAG)).OrderByDescending(item => item.Date).Take(5).ToList();
            listAdapter = new HistoryListAdapter(activity, items);
            
            cartItems = new List<CartItem>();
            products = new List<Product>();

			var productData = db.Table<Product>();
			if (productData.Count() <= 0)
			{ 
			products = DependencyService.Get<IFetchData>().getProducts() ?? new List<Product>();
			if(products != null)
				db.InsertAll(products,true);
			}
			else
			{
				products = productData.ToList();
			}
			shades = new List<Shade>();

			var shadeData = db.Table<Shade>();
			if (shadeData.Count() <= 0)
			{
				shades = DependencyService.Get<IFetchData>().getShades();
			if (shades != null)
					 db.InsertAll(shades,true);
			}
			else
			{
				shades = shadeData.ToList();
			}
			masters = new List<ProductShadeMaster>();

			var masterData = db.Table<ProductShadeMaster>();
			if (masterData.Count() <= 0)
			{
					masters = DependencyService.Get<IFetchData>().getMasters();
					if (masters != null)
					{
						// The last sync date is recorded only when a master list was actually
						// fetched.
						DependencyService.Get<ILoginInterface>().setLastSyncDate(DealerInfo.LastSyncDate);
						db.InsertAll(masters, true);
					}
			}
			else
			{
				masters = masterData.ToList();
			}
            List<STRLOC_PRIORITY> strlloc_priorities = new List<STRLOC_PRIORITY>();
            var priorityData = db.Table<STRLOC_PRIORITY>();
            if (priorityData.Count() <= 0)
            {
                DialogService.ShowLoading(Strings.PRIORITY_FETCHING_MSG);
                // Only the first ten priority rows are requested; Init is awaited by
                // OnElementChanged only after the view is added, so the views wired below stay
                // without adapters until this call returns.
                strlloc_priorities = await OrderBookingService.GetRemoteDataAsync<STRLOC_PRIORITY>("STRLOC_PRIORITY?$top=10");
                DialogService.HideLoading();
                if (strlloc_priorities != null)
                {
                    db.InsertAll(strlloc_priorities, true);
                }
            }
            else
            {
                strlloc_priorities = priorityData.ToList();
            }

            // Keeps the first product per PRODUCTCODE, so rows P1, P1, P2 give two entries;
            // entries are shown via ToString, which TxtProduct_ItemClick matches back to a
            // product.
            var data = products.GroupBy(p => p.PRODUCTCODE).Select(g => g.First());
			   txtProduct.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, data.Select(p => p.ToString()).ToList());
				txtProduct.ItemClick += TxtProduct_ItemClick;

			     // On finger-up, a touch whose raw X lies within the right compound drawable's
			     // width from the right edge opens the dropdown; with Right 600 and a 48-wide
			     // icon, RawX 552 or more counts.
			     txtProduct.Touch += (object sender, Android.Views.View.TouchEventArgs args) =>
			     {
                     int drawableRight = 10;
                     if (args.Event.Action == MotionEventActions.Up)
                     {
                         drawableRight = txtProduct.GetCompoundDrawables()[2].Bounds.Width();
                         if (args.Event.RawX >= (txtProduct.Right - drawableRight))
                         {
                             txtProduct.ShowDropDown();
                             args.Handled = true;
                         }
                     }
                     args.Handled = false;
             };
			     // Emptying the product text clears the shade text and its dropdown, so stale
			     // shades of a former product are never offered.
			     txtProduct.TextChanged += (sender, args) =>
			     {
			         if (args.Text.Count() == 0)
			         {
			             txtShade.Text = "";
                         txtShade.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, new List<string>());
			         }
			     };
			     txtShade.Touch += (object sender, Android.Views.View.TouchEventArgs args) => {
			         int drawableRight = 10;
			         if (args.Event.Action == MotionEventActions.Up)
			         {
			             drawableRight = txtShade.GetCompoundDrawables()[2].Bounds.Width();
			             if (args.Event.RawX >= (txtShade.Right - drawableRight))
			             {
			                 txtShade.ShowDropDown();
			                 args.Handled = true;
			             }
			         }
			         args.Handled = false;
			     };

			     // DealerInfo.displayName shown in the header.
			     txtDealerName.Text = DealerInfo.displayName;
			 }

		/// <summary>
		/// When the Renderer property is set, the page's Template decides the source: with no
		/// template the loose TemplateItems are used, otherwise the template's CartItems and the
		/// template itself are kept.
		/// </summary>
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == "Renderer")
			{
				page = (AddTemplatePage)this.Element;
				if (page.Template == null)
				{
					this.cartItems = page.TemplateItems;
			         return;
				}
				this.cartItems = page.Template.CartItems;
				cartTemplate = page.Template ;
			}

		}

		/// <summary>
		/// Measures the inflated view exactly to the renderer's bounds and places it at the origin;
		/// bounds 0..1080 by 0..1920 give a 1080x1920 layout.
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
		/// Needs btnPicker already resolved by SetupUserInterface; three sister dealers give values
		/// 0 to 2.
		/// </summary>
		void PopulatePicker()
		{
			var dealers = SharedClass.GetSisterDealers();

			// The picker spans 0 to Count - 1 so each index maps to one displayed dealer.
			pkr = new NumberPicker(this.activity)
			{
				MinValue = 0,
				MaxValue = dealers.Count - 1
			};
			pkr.SetDisplayedValues(dealers.ToArray());
			pkr.ShowDividers = ShowDividers.Middle;
			// The button starts with the current dealer code as its label.
			btnPicker.Text = DealerInfo.dealerCode;
		}
		 /// <summary>
		 /// The clicked row's text is matched to a product by ToString, and its PRODUCTCODE is
		 /// kept. Shade work runs on a background task: masters for that product are grouped by
		 /// ShadeCode, joined to shades with the same SHADECODE, deduplicated again and turned into
		 /// display strings. Masters (P1,S1), (P1,S1), (P1,S2) yield two shades.
		 /// </summary>
		 async void TxtProduct_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var selectedItem = e.View;
			var selectedText = (TextView) selectedItem;

			var selected = products.Where(p => p.ToString().Equals(selectedText.Text)) ;
			productCode = selected.FirstOrDefault().PRODUCTCODE;

			DialogService.ShowLoading("Fetching shades...");
			 IEnumerable<Shade> temp = new List<Shade>();
			await Task.Factory.StartNew(() =>
			{
			    var uniqueMasterShades = masters.Where(master => master.ProductCode.Equals(productCode)).ToList().GroupBy(x => x.ShadeCode).Select(y => y.First());
			    temp = uniqueMasterShades.Distinct().SelectMany(master => shades.Where(shade => shade.SHADECODE.Equals(master.ShadeCode)));
			    var temp2 = temp.GroupBy(x => x.SHADECODE).Select(y => y.First());
			    mastershades = temp2.Select(p => p.ToString()).ToList();
			    mastershades = mastershades.Distinct().ToList();
			}).ContinueWith((arg) => DialogService.HideLoading());
				
		   	 // This is only reached after the background work has finished, so mastershades is
		   	 // filled. The ItemClick handler is removed before it is added, so it stays attached
		   	 // once.
		   	 txtShade.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, mastershades);
			    txtShade.ItemClick -= TxtShade_ItemClick;
			    txtShade.ItemClick += TxtShade_ItemClick;
		}

		/// <summary>
		/// A single-space entry is ignored. The shade is matched by ToString and its code stored
		/// before the connectivity check, so it is kept even when offline.
		/// </summary>
		async void TxtShade_ItemClick(object sender, AdapterView.ItemClickEventArgs e){
			var selectedItem = e.View;
            var selectedText = (TextView)selectedItem;

			if (selectedText.Text == " ")
			{
				return;
			}

			var selected = shades.Where(s => s.ToString().Equals(selectedText.Text));
			shadeCode = selected.FirstOrDefault().SHADECODE;

            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION);
                return;
            }

			// Packs are fetched first, then schemes, each with its own loading dialog.
			DialogService.ShowLoading(Strings.PACK_FETCHING_MSG);
			packs = await OrderBookingService.GetPackAsync(productCode, shadeCode);
			DialogService.HideLoading();

            DialogService.ShowLoading("Fetching Schemes");
            var InBill = await ReportServices.GetInBillForOderAsync(productCode, shadeCode);
            DialogService.HideLoading();

            // Each scheme whose Matnr equals a pack's ToString marks that pack as in-bill and
            // copies the scheme's description, validity dates, amount and scale quantity onto it.
            if (InBill != null)
            {
                foreach (var item in InBill)
                {
                    foreach (var pack in packs)
                    {
                        if (pack.ToString().Equals(item.Matnr))
                        {
                            pack.isInBillScheme = true;
                            pack.SchemeDescription = item.SchemeDescription;
                            pack.Matnr = item.Matnr;
                            pack.ValidFrom = item.ValidFrom;
                            pack.ValidTo = item.ValidTo;
                            pack.Amount = item.Amount;
                            pack.ScaleQuantity = item.ScaleQuantity;
                        }
                    }
                }
            }

             // A new adapter replaces the old one, then the list height is recomputed to fit all
             // rows.
             lstPacks.Adapter = new PackListAdapter(packs);
				GetListViewSize(lstPacks);
		}

		/// <summary>
		/// Runs on orderView, so it must follow the inflate; the final GetListViewSize returns at
		/// once because the pack list has no adapter yet.
		/// </summary>
		private void SetupUserInterface()
		{

			txtShade = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.autoditingShades);
			lstPacks = orderView.FindViewById<ListView>(Resource.Id.list);
			btnViewTemplete = orderView.FindViewById<Button>(Resource.Id.btnViewCart);
			txtProduct = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.autoditingProducts);
			btnCreateTemplete = orderView.FindViewById<Button>(Resource.Id.btnAddToCart);
			btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
			txtDealerName = orderView.FindViewById<TextView>(Resource.Id.txtDealerName);
			btnInBill = orderView.FindViewById<ImageView>(Resource.Id.btnInBill);
            btnPicker = orderView.FindViewById<Button>(Resource.Id.pickerbtn);
			btnPicker.SetTextColor(Colors.orange.ToAndroid());
			
			GetListViewSize(lstPacks);
		}

		private void SetupEventHandlers()
		{
			btnViewTemplete.Click += BtnViewCart_Click;
			btnCreateTemplete.Click += BtnAddtoCart_Click;
			btnClearCart.Click += BtnClearCart_Click;
			btnInBill.Click += (object sender, EventArgs e) =>
			{
				// The in-bill scheme page is pushed modally without awaiting the navigation task.
				Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new InBillSchemePage(true));
			};

            btnPicker.Click += (object sender, EventArgs e) =>
            {
                // The same pkr is reused by every dialog, so both buttons detach it from its
                // parent; Android lets a view have only one parent, and SetView would otherwise
                // fail on the next open.
                var dialog = new AlertDialog.Builder(this.activity);
                dialog.SetTitle("Dealers");
                dialog.SetView(pkr);
                dialog.SetPositiveButton("OK", (a, b) =>
                {
                    var parent = (ViewGroup)pkr.Parent;

                    if (parent != null)
                    {
                        parent.RemoveView(pkr);

                    }

                    dialog.Dispose();
                    // The dealer code is the displayed string at the selected index, and it
                    // becomes the global dealer code.
                    dealerCode = pkr.GetDisplayedValues()[pkr.Value];
					DealerInfo.dealerCode = dealerCode;
					btnPicker.Text = dealerCode;
                });

                dialog.SetNegativeButton("Cancel", (a, b) =>
                {
                    var parent = (ViewGroup)pkr.Parent;

                    if (parent != null)
                    {

                        parent.RemoveView(pkr);

                    }

                });
                // Not cancelable, so the dialog closes only through OK or Cancel, both of which
                // detach pkr.
                dialog.SetCancelable(false);
                dialog.Show();

            };
		}


        /// <summary>
        /// With items present, cartItems is reloaded from the page, the current modal is popped and
        /// SaveTemplatePage is pushed with the loose items when there is no template, or with the
        /// template otherwise.
        /// </summary>
        private void BtnViewCart_Click(object sender, EventArgs e)
        {
			if (cartItems.Count > 0)
            {
                if (page.Template == null)
                {
					this.cartItems = page.TemplateItems;


                    Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
					Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new SaveTemplatePage(cartItems));


                    return;
                }
                this.cartItems = page.Template.CartItems;
                cartTemplate = page.Template;
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
				Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new SaveTemplatePage(cartTemplate));
			}
			else{
				DialogService.Toast("Cart is Empty");
			}
        }

		/// <summary>
		/// Emptying the product text also fires the TextChanged handler that clears the shades;
		/// Clear then resets the packs.
		/// </summary>
		private void BtnClearCart_Click(object sender, EventArgs e)
		{
			txtProduct.Text = string.Empty;
			txtShade.Adapter = null;
			Clear();
		}

		/// <summary>
		/// Resets packs and the shade text but leaves cartItems as is, so added items persist
		/// across clears.
		/// </summary>
		private void Clear()
		{
			packs = new List<Pack>();
			txtShade.Text = string.Empty;

			lstPacks.Adapter = new PackListAdapter(packs);
			GetListViewSize(lstPacks);
		}

		/// <summary>
		/// Packs with quantity above zero become cart items in "PCS", with QUANTITY and
		/// CONF_QUANTITY both set from the pack; quantities 0, 2 and 5 add two items.
		/// </summary>
		private async void BtnAddtoCart_Click(object sender, EventArgs e)
		{
			if (packs == null)
			{
				DialogService.Toast(Strings.NO_PRODUCT_MSG);

				return;
			}
			var packList = packs.Where(p => p.QUANTITY > 0.0);
			if (packList.Count() <= 0)
			{
				DialogService.Toast(Strings.NO_PRODUCT_MSG);

				return;
			}
			foreach (var skuDetails in packList)
			{
				cartItems.Add(new CartItem
				{
		            SKU_CODE = skuDetails.SKUID,
					SKU_DESC = skuDetails.DESCRIPTION,
                    UNIT = "PCS",
					QUANTITY = skuDetails.QUANTITY,
					CONF_QUANTITY = skuDetails.QUANTITY,
					CONVERSION = skuDetails.CONVERSION,
					Amount = skuDetails.Amount,
					Date = DateTime.Now
				});
			}

			DialogService.ShowLoading("Adding to template");
		     var ret = false;
            // Only a page with a Template triggers the remote add, and the whole cartItems list is
            // sent, earlier entries included; otherwise ret stays false and the "Saving to
            // Template" message is shown.
            if (page != null && page.Template != null)
            {
                ret = await OCCServices.addToTemplate(cartItems, page.Template.TemplateID);
            }
			DialogService.HideLoading();

			if (ret)
			{
				DialogService.Toast("Added to Template");
			}
			else
			{
				if (page.Template == null)
				{
					DialogService.Toast("Saving to Template");
				}
				else { 
                 DialogService.Toast("Cannot be added to Template. Please try again later.", 3000);
					
				}
			}
			Clear();
		}

		/// <summary>
		/// Sets the list's height to the total of its rows, so all rows show without scrolling.
		/// Each row is built with no recycled view, measured with zero specs and summed, then a
		/// divider is added between each pair of rows: three 120-pixel rows with 2-pixel dividers
		/// give 364.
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
				listItem.Measure(0, 0);
				totalHeight += listItem.MeasuredHeight;
			}

			ViewGroup.LayoutParams par = myListView.LayoutParameters;
			par.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
			myListView.LayoutParameters = par;
		}
	}
}
