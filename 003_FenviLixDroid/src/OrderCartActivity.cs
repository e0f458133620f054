/*
 * Renders the order-cart page natively on Android: the renderer inflates a layout, sets up a
 * toolbar, a payment-term spinner, a dealer picker and clear, refresh and place-order buttons, and
 * fills a ListView with a CartListAdapter. Cart rows come from OCCServices, either the server cart
 * or a template's items chosen by Values.sourcePageForCart, while payment terms are read from the
 * local PaymentTerms table after an online attribute fetch succeeds. The static DealerInfo and
 * Values hold shared state: the selected dealer and payment term are written there and read back
 * at checkout. CartListAdapter steps each row's confirmed quantity by its conversion and sends
 * every change to the server at once. PackListAdapter steps pack quantities the same way but only
 * changes the Pack objects in memory.
 */
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using System;
using Xamarin.Forms.Platform.Android;
using System.Linq;
using SQLite;
using FenviLix.Services;
using FenviLix.Models.HybrisDataModels;

using System.Threading;
using System.Threading.Tasks;



namespace FenviLix.Droid
{
    public class OrderCartActivity : PageRenderer
    {
        /// <summary>
        /// Host context, cast in OnElementChanged; every handler below that builds dialogs or
        /// adapters depends on that call having run first.
        /// </summary>
        AppCompatActivity activity = null;
        View cartView;
        Spinner payTermSpinner;
        Button btnPlaceOrder, btnClearCart;
        ListView lstCart;
        Button btnPicker;
        NumberPicker pkr;
        Android.Support.V7.Widget.Toolbar toolbar;
        TextView txtDealerName;
        ImageView btnRefresh;
        /// <summary>
        /// The list shown in lstCart and sent at checkout; PopulatePicker can replace it with a new
        /// instance, so it is read from the field each time rather than captured.
        /// </summary>
        List<CartItem> cartItems = new List<CartItem>();
        string dealerCode = string.Empty;
        string term = string.Empty;
        string defaultPayTerm = string.Empty;
        string paymentTerm;

        /// <summary>
        /// Cached payment terms; the spinner adapter is built from this list in the same order, so
        /// a spinner position is also an index into it.
        /// </summary>
        List<PaymentTerms> paymentTerms;
        DatabaseService dbService;
        SQLiteConnection db;
        SQLiteConnection dealerDB;

        public OrderCartActivity()
        {
            dbService = new DatabaseService();
            // Both connections come from the ISQLite service registered with Xamarin.Forms; the
            // second is keyed by the dealer code current at construction, so a later dealer switch
            // in the picker does not reopen it.
            db = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            dealerDB = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
        }

        /// <summary>
        /// The steps run in a fixed order: inflate, toolbar, find views, attach handlers, then
        /// PopulatePicker, which uses btnPicker and lstCart and so needs both earlier steps.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = Context as AppCompatActivity;

            // Inflated without attaching; it is added with AddView at the end and sized by hand in
            // OnLayout.
            cartView = activity.LayoutInflater.Inflate(Resource.Layout.OrderCartPage, this, false);

            toolbar = (Android.Support.V7.Widget.Toolbar)cartView.FindViewById(Resource.Id.toolbat_NoBorderLine);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.update_back);
            // Making the toolbar the action bar lets the up/home flags below show the back icon
            // set on it.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            SetupUserInterface();
            SetupEventHandlers();

            // PopulatePicker reads Values.sourcePageForCart before its first await, so it sees the
            // same value tested below; GetTemplate resets that value only after its own await
            // completes.
            PopulatePicker();
            // A null or empty source means a plain cart; any other value names a template to load.
            if (Values.sourcePageForCart == null || Values.sourcePageForCart == string.Empty)
            {
                GetCart();
            }
            else
            {
                GetTemplate();
            }




            txtDealerName.Text = DealerInfo.displayName;



            AddView(cartView);
        }


        /// <summary>
        /// Fills the spinner once the "Renderer" property changes, either from already cached terms
        /// or, when online, by fetching them first. Both paths then select the first term whose
        /// code equals Values.defaultPT; with no match the spinner stays at its initial position.
        /// </summary>
        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);



            if (e.PropertyName == "Renderer")
            {
                var page = (OrderCartPage)Element;

                if (paymentTerms != null && paymentTerms.Count() > 0)
                {

                    // Projecting descriptions from paymentTerms keeps spinner position i equal to
                    // paymentTerms index i, which PayTermSpinner_ItemSelected relies on.
                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                    // Example: codes in order A, B, C with defaultPT B select position 1 and stop
                    // at that first match.
                    for (int i = 0; i < paymentTerms.Count(); i++)
                    {
                        if (Values.defaultPT == paymentTerms[i].paymentTermCode)
                        {
                            payTermSpinner.SetSelection(i);
                            break;
                        }
                    }


                }
                else
                {
                    if (ConnectivityService.IsConnected)
                    {
                        // A null result means the attribute fetch failed; the spinner is left as
                        // it was.
                        paymentTerms = await GetPaymentTerms();
                        if (paymentTerms == null)
                            return;

                        payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                        payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                        for (int i = 0; i < paymentTerms.Count(); i++)
                        {
                            if (Values.defaultPT == paymentTerms[i].paymentTermCode)
                            {
                                payTermSpinner.SetSelection(i);
                                break;
                            }
                        }
                    }



                    else
                        DialogService.ShowError(Strings.NO_INTERNET_CONNECTION, 2000);
                }

            }
        }

        /// <summary>
        /// The fetched attributes object is only tested for null; the list returned is read from
        /// the local PaymentTerms table, not taken from that response. The method also sets the
        /// paymentTerms field before returning, and the loading dialog covers only the network
        /// call.
        /// </summary>
        async Task<List<PaymentTerms>> GetPaymentTerms()
        {
            DialogService.ShowLoading("Fetching payment terms..");
            DealerAttributes dealerAttributes = await Attribute_Service.fetchAttribsOnline(DealerInfo.dealerCode, "", "10");
            DialogService.HideLoading();
            if (dealerAttributes == null)
            {
                DialogService.Toast("Could not fetch Payment Terms. Please refresh the Payment Terms...", 2000);
                return null;
            }
            paymentTerms = db.Table<PaymentTerms>().ToList();
            return paymentTerms;
        }


        /// <summary>
        /// Measures the inflated view to exactly the renderer's bounds and lays it out at the
        /// origin, so the page fills the renderer; for example l=0, r=1080 gives an exact width
        /// spec of 1080.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            int msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            int msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            cartView.Measure(msw, msh);
            cartView.Layout(0, 0, r - l, b - t);

        }

        /// <summary>
        /// Must run after cartView is inflated and before SetupEventHandlers, which subscribes to
        /// the fields found here.
        /// </summary>
        void SetupUserInterface()
        {
            payTermSpinner = cartView.FindViewById<Spinner>(Resource.Id.payTermSpinner);
            lstCart = cartView.FindViewById<ListView>(Resource.Id.lstCart);
            btnPlaceOrder = (Button)cartView.FindViewById(Resource.Id.btnCreateOrder);
            btnClearCart = (Button)cartView.FindViewById(Resource.Id.btnClearCart);
            btnPicker = cartView.FindViewById<Button>(Resource.Id.btnPicker);
            txtDealerName = (TextView)cartView.FindViewById(Resource.Id.txtDealerName);
            btnRefresh = (ImageView)cartView.FindViewById(Resource.Id.btnRefresh);
        }

        void SetupEventHandlers()
        {

            btnPicker.Click += BtnPicker_Click;
            btnPlaceOrder.Click += BtnPlaceOrder_Click;
            // Clearing marks every item REMOVE and sends the whole list in one updateCart call,
            // then empties the local cart table and the list.
            btnClearCart.Click += async (sender, e) =>
            {
                if (cartItems.Count > 0)
                {
                    if (await App.Current.MainPage.DisplayAlert("Alert", "Do you want to clear cart?", "Yes", "No"))
                    {
                        DialogService.ShowLoading("Updating Cart....");

                        for (int i = 0; i < cartItems.Count; i++)
                            cartItems[i].Action = "REMOVE";

                        await OCCServices.updateCart(cartItems);
                        // The adapter wraps the same list instance, so the cartItems.Clear() below
                        // also empties the rows it serves.
                        lstCart.Adapter = new CartListAdapter(activity, lstCart, cartItems);
                        dbService.ClearCart();
                        cartItems.Clear();
                        DialogService.HideLoading();
                    }
                }
                else
                {
                    DialogService.Toast("Please add items to cart!", 2000);
                }
            };
            // Refresh rebuilds the spinner from newly fetched terms but, unlike the Renderer path,
            // does not reapply Values.defaultPT.
            btnRefresh.Click += async (sender, e) =>
            {


                if (ConnectivityService.IsConnected)
                {
                    paymentTerms = await GetPaymentTerms();
                    if (paymentTerms == null)
                        return;

                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }
                else
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
            };

        }

        /// <summary>
        /// Maps the spinner position straight into paymentTerms and stores the term code in
        /// DealerInfo.paymentTermCode, which BtnPlaceOrder_Click passes to checkout.
        /// </summary>
        void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {

            term = paymentTerms[e.Position].paymentTermDesc;
            DealerInfo.paymentTermCode = paymentTerms[e.Position].paymentTermCode;
            DialogService.Toast(string.Format(Strings.PAYMENT_TERM_CHANGE_MSG, DealerInfo.dealerCode, term), 3000);
        }





        /// <summary>
        /// Checks run in order: a non-empty cart, every quantity a whole multiple of its conversion
        /// factor, connectivity, then the user's confirmation; only after all of them does checkout
        /// start.
        /// </summary>
        private async void BtnPlaceOrder_Click(object sender, EventArgs e)
        {



            if (cartItems.Count <= 0)
            {
                DialogService.Toast("Please add items to cart!", 2000);
                return;
            }

            foreach (CartItem cartItem in cartItems)
            {
                // Example: CONF_QUANTITY 10 with Conversion_Factor 4 leaves 2 and stops with an
                // alert naming that SKU; 12 leaves 0 and passes. Only the first invalid item is
                // reported.
                if (cartItem.CONF_QUANTITY % cartItem.Conversion_Factor != 0)
                {
                    DialogService.Alert(string.Format("{0} has invalid quantity. Please make sure its multiple of {1}", cartItem.SKU_CODE, cartItem.Conversion_Factor), null, null);
                    return;
                }
            }

            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }

            bool answer = await App.Current.MainPage.DisplayAlert("Place Order?", "Are you sure you want to place this order?", "Yes", "No");
            if (answer == false)
                return;
           
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(50000);

            DialogService.ShowLoading("Placing Order...");
            List<string> orderIDs = null;
            try
            {
                // The checkout response is read as space-separated order IDs, e.g. "A1 B2" gives
                // two IDs; even an empty response yields one entry, so the count is at least 1
                // once this line succeeds.
                var json = await OCCServices.checkoutCart(DealerInfo.paymentTermCode, DealerInfo.plantCode, cartItems);

                orderIDs = json.Split(' ').ToList();

                DialogService.HideLoading();

                // Checked-out items are relabelled as history and written back after the cart
                // table is cleared; CartListAdapter shows the history icon for rows whose Parent
                // is HISTORY_TAG.
                foreach (var item in cartItems)
                {
                    item.IsAddedToCart = false;
                    item.Parent = Strings.HISTORY_TAG;
                }

                dbService.ClearCart();
                db.InsertAll(cartItems);
            }
            catch (Exception ex)
            {
                DialogService.HideLoading();
                DialogService.Toast("Taking too long, try later with good connectivity!", 2000);
                return;
            }
            finally
            {


                // Runs on both paths; the confirmation page opens only when the response produced
                // IDs.
                if (orderIDs == null || orderIDs.Count == 0)
                {
                    DialogService.HideLoading();
                    DialogService.Alert("Something went wrong while placing order, Please retry!", "Alert", "Ok");
                }
                else
                {
                     await App.Current.MainPage.Navigation.PushModalAsync(new OrderConfirmationPage(orderIDs, cartItems, DealerInfo.paymentTermCode));
                }

            }
        }

        /// <summary>
        /// The single NumberPicker is reused across dialogs, and a view can have only one parent,
        /// so both buttons detach it from the dialog before it can be shown again.
        /// </summary>
        void BtnPicker_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder dialog = new AlertDialog.Builder(activity);
            dialog.SetTitle("Dealers");

            dialog.SetView(pkr);
            dialog.SetPositiveButton("OK", async delegate {
                ViewGroup parent = (ViewGroup)pkr.Parent;
                if (parent != null)
                    parent.RemoveView(pkr);
                dialog.Dispose();

                // Value is an index between MinValue 0 and MaxValue, so it selects the matching
                // dealer string from the displayed values.
                string code = pkr.GetDisplayedValues()[pkr.Value];
                dealerCode = code;

                DealerInfo.dealerCode = dealerCode;

                btnPicker.Text = dealerCode;


                // After switching dealer, a cart ID is obtained for it and PopulatePicker rebuilds
                // the picker and reloads the cart.
                Values.Cart_ID = await GetCartID();

                PopulatePicker();
            });
            dialog.SetNegativeButton("Cancel", delegate
            {
                ViewGroup parent = (ViewGroup)pkr.Parent;
                if (parent != null)
                    parent.RemoveView(pkr);
            });
            dialog.SetCancelable(false);
            dialog.Show();




        }






        /// <summary>
        /// Returns the server's existing cart ID, otherwise creates a cart and returns its code, or
        /// "0" when creation returns null.
        /// </summary>
        public async Task<string> GetCartID()
        {
            string cartID = await OCCServices.getCartID();

            if (cartID == null)
            {
                //create a cart 
                CreateCartData data = await OCCServices.createCart();
                if (data == null)
                    return "0";
                else
                    return data.code;
            }

            return cartID;

        }

        /// <summary>
        /// Rebuilds the dealer picker from the sister dealers, then syncs the cart from the server
        /// cart or from the template named by Values.sourcePageForCart.
        /// </summary>
        async void PopulatePicker()
        {
            var sisterDealers = SharedClass.GetSisterDealers();
            pkr = new NumberPicker(activity);
            pkr.MinValue = 0;
            // The highest index is count minus one.
            pkr.MaxValue = sisterDealers.Count - 1;
            // With three sister dealers MaxValue is 2, so the displayed values line up with
            // indices 0 to 2.
            pkr.SetDisplayedValues(sisterDealers.ToArray());
            pkr.ShowDividers = ShowDividers.Middle;
            btnPicker.Text = DealerInfo.dealerCode;



            DialogService.ShowLoading("Syncing Cart...");

            // The list taken from the database is emptied at once, so the rows shown come only
            // from the server cart or template below.
            cartItems = dbService.GetCartItems();
            cartItems.Clear();

            if (Values.sourcePageForCart == null || Values.sourcePageForCart == string.Empty)
            {
                List<EntryNew> entries = await FenviLix.Services.OCCServices.getCart();

                // With no server entries the empty list is still bound, so the ListView shows no
                // rows.
                if (entries == null)
                {
                    DialogService.HideLoading();
                    lstCart.Adapter = new CartListAdapter(Context.ApplicationContext, lstCart, cartItems);
                    return;
                }

                for (int i = 0; i < entries.Count(); i++)
                {
                    CartItem cartItem = new CartItem();
                    // The pack code must have at least three hyphen-separated parts; the first
                    // three are joined, e.g. "X-Y-Z" gives SKU_CODE "XYZ".
                    var s = entries[i].baseShadePackCode.Split('-');
                    cartItem.SKU_CODE = s[0] + s[1] + s[2];
                    cartItem.SKU_DESC = entries[i].productName;
                    cartItem.UNIT = entries[i].baseUnit;
                    // The server quantity seeds the ordered, confirmed and allocated quantities
                    // alike.
                    cartItem.QUANTITY = entries[i].quantity;
                    cartItem.CONF_QUANTITY = entries[i].quantity;
                    cartItem.ALLOCATED_QTY = entries[i].quantity;
                    cartItem.IsAddedToCart = true;
                    // A missing conversion becomes "1", which the adapter's plus and minus buttons
                    // parse as the step size.
                    if (entries[i].baseUnitToOtherUnitConversion == null)
                        entries[i].baseUnitToOtherUnitConversion = "1";
                    cartItem.CONVERSION = entries[i].baseUnitToOtherUnitConversion;
                    cartItem.Action = "ADD";
                    cartItems.Add(cartItem);
                }
            }
            else
            {
                // Template items replace the list outright; on null the method returns before
                // binding, so lstCart keeps whatever adapter it already had.
                List<CartItem> skus = await OCCServices.getTemplateItems(Values.sourcePageForCart);
                if (skus == null)
                {
                    DialogService.HideLoading();
                    return;
                }
                else
                    cartItems = skus;
            }


            lstCart.Adapter = new CartListAdapter(Context.ApplicationContext, lstCart, cartItems);
            DialogService.HideLoading();
        }


        async void GetCart()
        {
            List<EntryNew> entries = await OCCServices.getCart();

        }
        /// <summary>
        /// Fetches the template's items only to warn when it has none, then clears
        /// Values.sourcePageForCart so later openings of the page load the plain cart.
        /// </summary>
        async void GetTemplate()
        {
            var result = await OCCServices.getTemplateItems(Values.sourcePageForCart);
            if (result == null)
            {
                DialogService.Toast("No SKUs added to this template", 3000);
            }
            Values.sourcePageForCart = "";

        }



    }

    /// <summary>
    /// Serves one row per cart item; the minus and plus buttons change the confirmed quantity by
    /// the item's CONVERSION, and every change or deletion is sent to the server as a one-item
    /// update.
    /// </summary>
    public class CartListAdapter : BaseAdapter<CartItem>
    {
        List<CartItem> cartItems;
        List<CartItem> updatedCarts;
        Context context;
        /// <summary>
        /// Quantities changed with the buttons, keyed by row position; a stored value overrides
        /// CONF_QUANTITY when the row is drawn.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        DatabaseService db;
        ListView lst;

        public CartListAdapter(Context context, ListView lst, List<CartItem> cartItems)
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
            updatedCarts = cartItems;
            db = new DatabaseService();

        }
        public override long GetItemId(int position)
        {

            return position;
        }

        /// <summary>
        /// One holder per inflated row, kept in view.Tag; it extends Java.Lang.Object because an
        /// Android view tag must be a Java object.
        /// </summary>
        class CartItemHolder : Java.Lang.Object
        {
            public TextView txtSkuCode, txtSkuDes, txtQnty;
            public EditText edtConfQnty;
            public ImageView btnDelete, imgHistory;
            public ImageButton btnMinus, btnPlus;
        }

        /// <summary>
        /// Handlers are attached only when a row is first inflated; they read the row's current
        /// position from the button Tag, which is reset on every call, so a recycled row acts on
        /// the item it now shows.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CartItemHolder holder;
            View view = convertView;
            CartItem cart = cartItems[position];

            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CartitemRow, parent, false);

                holder = new CartItemHolder();

                holder.txtSkuCode = view.FindViewById<TextView>(Resource.Id.txtSkuCode);
                holder.txtSkuDes = view.FindViewById<TextView>(Resource.Id.txtSkuDes);
                holder.txtQnty = view.FindViewById<TextView>(Resource.Id.txtQnty);
                holder.edtConfQnty = view.FindViewById<EditText>(Resource.Id.edtConfQnty);
                holder.btnDelete = (ImageView)view.FindViewById(Resource.Id.btnDelete);
                holder.imgHistory = (ImageView)view.FindViewById(Resource.Id.imgHistory);
                holder.btnMinus = (ImageButton)view.FindViewById(Resource.Id.btnMinus);
                holder.btnPlus = (ImageButton)view.FindViewById(Resource.Id.btnPlus);


                holder.btnMinus.Click += (sender, e) =>
                {
                    int pos = (int)holder.btnMinus.Tag;
                    // An empty quantity field makes the button do nothing.
                    if (holder.edtConfQnty.Text == "")
                        return;
                    double ConfirmedQty = Double.Parse(holder.edtConfQnty.Text);
                    // Example: "12" with CONVERSION "4" becomes 8; from "2" the result -2 fails
                    // the check, the field is left alone and the stored override for the row is
                    // dropped.
                    ConfirmedQty = ConfirmedQty - (Double.Parse(cartItems[pos].CONVERSION));
                    if (ConfirmedQty >= 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, ConfirmedQty);
                        }
                        else
                        {
                            dictPack[pos] = ConfirmedQty;
                        }

                        holder.edtConfQnty.Text = ConfirmedQty.ToString();
                        cartItems[pos].CONF_QUANTITY = ConfirmedQty;

                        // Every accepted step is sent to the server straight away as an UPDATE.
                        UpdateLineItems(cartItems[pos], "UPDATE");
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }
                };

                holder.btnPlus.Click += (sender, e) =>
                {
                    // Reads btnMinus.Tag, which holds the same position as btnPlus.Tag.
                    int pos = (int)holder.btnMinus.Tag;
                    if (holder.edtConfQnty.Text == "")
                        return;

                    double ConfirmedQty = Double.Parse(holder.edtConfQnty.Text);
                    ConfirmedQty = ConfirmedQty + (Double.Parse(cartItems[pos].CONVERSION));

                    // Example: "0" with CONVERSION "4" becomes 4; the result must be strictly
                    // positive to be kept.
                    if (ConfirmedQty > 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, ConfirmedQty);
                        }
                        else
                        {
                            dictPack[pos] = ConfirmedQty;
                        }

                        holder.edtConfQnty.Text = ConfirmedQty.ToString();
                        cartItems[pos].CONF_QUANTITY = ConfirmedQty;

                        UpdateLineItems(cartItems[pos], "UPDATE");
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }

                };

                // Deleting sends REMOVE, drops the item from the local cart table and from the
                // list, and then refreshes the ListView.
                holder.btnDelete.Click += (sender, e) =>
                {
                    int pos = (int)holder.btnDelete.Tag;
                    CartItem updatedItem = cartItems[pos];

                    UpdateLineItems(updatedItem, "REMOVE");

                    db.RemoveFromCart(cartItems[pos]);

                    cartItems.Remove(cartItems[pos]);
                    // After a removal the later items shift down one position, so overrides keyed
                    // by position would land on the wrong rows; all of them are discarded.
                    dictPack.Clear();
                    ((BaseAdapter)((ListView)lst).Adapter).NotifyDataSetChanged();
                };


                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as CartItemHolder;
            }


            holder.btnDelete.Tag = position;
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.txtSkuCode.Text = cart.SKU_CODE;
            holder.txtSkuDes.Text = cart.SKU_DESC;
            holder.txtQnty.Text = cart.QUANTITY.ToString() + " " + cart.UNIT;

            holder.edtConfQnty.Text = cart.CONF_QUANTITY.ToString();

            // A stored override wins over the item's own confirmed quantity.
            if (dictPack.ContainsKey(position))
            {
                holder.edtConfQnty.Text = dictPack[position].ToString();
            }
            else
            {
                holder.edtConfQnty.Text = cart.CONF_QUANTITY.ToString();
            }

            // Items relabelled at checkout show the history icon; all others hide it and give up
            // its space.
            if (cart.Parent == Strings.HISTORY_TAG)
            {
                holder.imgHistory.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.imgHistory.Visibility = ViewStates.Gone;
            }

            return view;
        }

        /// <summary>
        /// Sends a fresh one-item copy with the given action, a fixed unit "PCS", an empty amount
        /// and the current time. Exceptions from the update are caught, and the loading dialog is
        /// hidden either way.
        /// </summary>
        async void UpdateLineItems(CartItem item, string action)
        {
            DialogService.ShowLoading("Updating Cart....");

            CartItem items = new CartItem
            {
                SKU_CODE = item.SKU_CODE,
                SKU_DESC = item.SKU_DESC,
                UNIT = "PCS",
                QUANTITY = item.QUANTITY,
                CONF_QUANTITY = item.CONF_QUANTITY,
                CONVERSION = item.CONVERSION,
                Amount = "",
                Date = DateTime.Now,
                Action = action
            };

            try
            {
                await OCCServices.updateCart(new List<CartItem> { items });
            }
            catch (Exception ex)
            {
                DialogService.HideLoading();
            }

            DialogService.HideLoading();
        }

        /// <summary>
        /// A null list makes Count return 0, since the exception is caught.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return cartItems.Count;
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
        }

        public override CartItem this[int position]
        {
            get { return cartItems[position]; }
        }


    }

    /// <summary>
    /// Serves one row per pack with the same position-keyed stepping as CartListAdapter, but
    /// changes only Pack.QUANTITY in memory and sends nothing to the server; packs in an in-bill
    /// scheme also get a tappable offer area.
    /// </summary>
    public class PackListAdapter : BaseAdapter<Pack>
    {
        List<Pack> packs;
        Dictionary<int, double> dictPack = new Dictionary<int, double>();

        public PackListAdapter(List<Pack> packs)
        {
            this.packs = packs;
        }
        public override long GetItemId(int position)
        {

            return position;
        }
        class PackHolder : Java.Lang.Object
        {
            public TextView txtPackSize;
            public EditText edtQuantitiy;
            public ImageButton btnMinus;
            public ImageButton btnPlus;
            public TextView txtAmount;
            public ImageView imgProduct;
            public LinearLayout lytOffer;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PackHolder holder;
            View view = convertView;
            Pack pack = packs[position];

            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PackRow, parent, false);
                holder = new PackHolder();
                holder.txtPackSize = view.FindViewById<TextView>(Resource.Id.txtPackSize);
                holder.edtQuantitiy = view.FindViewById<EditText>(Resource.Id.edtInputQnty);
                holder.btnMinus = view.FindViewById<ImageButton>(Resource.Id.btnMinus);
                holder.btnPlus = view.FindViewById<ImageButton>(Resource.Id.btnPlus);
                holder.txtAmount = (TextView)view.FindViewById(Resource.Id.txtAmount);
                holder.imgProduct = (ImageView)view.FindViewById(Resource.Id.imgProduct);
                holder.lytOffer = (LinearLayout)view.FindViewById(Resource.Id.lytOffer);

                holder.txtPackSize.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
                holder.edtQuantitiy.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());


                // Taps on the offer area do nothing unless the pack is in an in-bill scheme;
                // otherwise a new popup is inflated and filled from that pack each time.
                holder.lytOffer.Click += (a, b) =>
                {

                    int pos = (int)holder.lytOffer.Tag;

                    Pack packSelected = packs[pos];

                    if (packSelected.isInBillScheme == false)
                        return;
                    AlertDialog.Builder dialog = new AlertDialog.Builder(parent.Context);
                    dialog.SetTitle("InBill Scheme Detail");

                    var offerView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.OfferPopup, null);
                    TextView txtSchDesc = offerView.FindViewById<TextView>(Resource.Id.txtSchemeDesc);
                    TextView txtMaterial = offerView.FindViewById<TextView>(Resource.Id.txtMaterialcode);
                    TextView txtValidFrom = offerView.FindViewById<TextView>(Resource.Id.txtValidFrom);
                    TextView txtValidTo = offerView.FindViewById<TextView>(Resource.Id.txtValidTo);
                    TextView txtDiscount = offerView.FindViewById<TextView>(Resource.Id.txtOfferdiscount);

                    txtSchDesc.Text = packSelected.SchemeDescription;
                    txtMaterial.Text = packSelected.Matnr;
                    // Validity dates are shown day first, e.g. 05/01/2024 style dd/MM/yyyy.
                    txtValidFrom.Text = packSelected.ValidFrom.ToString("dd/MM/yyyy");
                    txtValidTo.Text = packSelected.ValidTo.ToString("dd/MM/yyyy");
                    // Example: Amount "5" and ScaleQuantity 1 display "5 per 1 L/Kg".
                    txtDiscount.Text = packSelected.Amount + " per " + packSelected.ScaleQuantity + " L/Kg";

                    dialog.SetView(offerView);

                    dialog.Show();
                };

                holder.btnMinus.Click += (sender, e) =>
                {
                    int pos = (int)holder.btnMinus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                        return;
                    double ConfirmedQty = Double.Parse(holder.edtQuantitiy.Text);
                    // A missing conversion becomes "1" before parsing, so minus steps by one.
                    if (packs[pos].CONVERSION == null)
                        packs[pos].CONVERSION = 1 + "";
                    ConfirmedQty = ConfirmedQty - (Double.Parse(packs[pos].CONVERSION));

                    if (ConfirmedQty >= 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, ConfirmedQty);
                        }
                        else
                        {
                            dictPack[pos] = ConfirmedQty;
                        }

                        holder.edtQuantitiy.Text = ConfirmedQty.ToString();
                        packs[pos].QUANTITY = ConfirmedQty;
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }
                };

                holder.btnPlus.Click += (sender, e) =>
                {
                    // Reads btnMinus.Tag, which holds the same position as btnPlus.Tag.
                    int pos = (int)holder.btnMinus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                        return;
                    // As in the minus handler, a missing conversion becomes a step of one before
                    // parsing.
                    if (packs[pos].CONVERSION == null)
                        packs[pos].CONVERSION = 1 + "";
                    double ConfirmedQty = Double.Parse(holder.edtQuantitiy.Text);
                    ConfirmedQty = ConfirmedQty + (Double.Parse(packs[pos].CONVERSION));

                    // Example: "0" with a conversion of "1" becomes 1; only a strictly positive
                    // result is kept.
                    if (ConfirmedQty > 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, ConfirmedQty);
                        }
                        else
                        {
                            dictPack[pos] = ConfirmedQty;
                        }

                        holder.edtQuantitiy.Text = ConfirmedQty.ToString();
                        packs[pos].QUANTITY = ConfirmedQty;



                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }

                };


                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as PackHolder;
            }

            // complete click area of offer
            holder.lytOffer.Tag = position;
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.txtPackSize.Text = pack.PACKALIAS;
            holder.edtQuantitiy.Text = pack.QUANTITY.ToString();
            // Offer packs show their amount and the offer area; other packs clear the amount and
            // hide the area with Invisible, which keeps its layout space, unlike Gone.
            if (pack.isInBillScheme == true)
            {


                holder.txtAmount.Text = pack.Amount;
                holder.lytOffer.Visibility = ViewStates.Visible;
                holder.imgProduct.SetImageResource(Resource.Drawable.context_offer);

            }
            else
            {
                holder.txtAmount.Text = "";
                holder.lytOffer.Visibility = ViewStates.Invisible;
            }

            // A quantity changed with the steppers in this adapter wins over the pack's own.
            if (dictPack.ContainsKey(position))
            {
                holder.edtQuantitiy.Text = dictPack[position].ToString();
            }
            else
            {
                holder.edtQuantitiy.Text = pack.QUANTITY.ToString();
            }
            return view;
        }

        /// <summary>
        /// A null list makes Count return 0, since the exception is caught.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return packs.Count;
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Positions match those used as keys in dictPack and as button tags.
        /// </summary>
        public override Pack this[int index]
        {
            get { return packs[index]; }
        }



    }
}
