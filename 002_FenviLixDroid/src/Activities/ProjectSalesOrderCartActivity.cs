/*
 * Renders the project sales order cart page as a native Android view. It inflates a layout, fills
 * the dealer and site boxes from DealerInfo and loads the server cart into a list adapter. Loading
 * fetches the cart with OCCServices.getCartPSO, then requests rebate data one SKU at a time and
 * copies the first rebate amount onto each entry before turning entries into CartItemPSO rows in
 * cartItems. That list is shared: loading fills it, and the clear-cart handler reads it to build
 * the removal request and empties it on success. Payment terms come from the local SQLite table
 * and are bound to a spinner whose choice is written to DealerInfo. Placing an order checks that
 * the list has rows and then opens the contractor detail page modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SQLite;
using FenviLix.Models;
using FenviLix.Services;
using FenviLix.Models.Zoho;
using FenviLix.Models.ZohoModels;
using static Android.Views.View;
using static Android.Widget.AdapterView;
using static Java.Util.Jar.Attributes;
using Android.OS;
using FenviLix.Views.HybrisViews;
using AndroidX.AppCompat.Graphics.Drawable;
using FenviLix.Constants;
using System.Threading.Tasks;

namespace FenviLix.Droid.Activities
{
    [Activity(Label = "ProjectSalesOrderCartActivity")]
    public class ProjectSalesOrderCartActivity : PageRenderer
    {
        private EditText txtDealerName;
        private EditText txtSiteName;
        /// <summary>
        /// Rows shown in lstCart. PopulatePicker refills this list, and the clear-cart handler
        /// empties it after the server confirms the removal.
        /// </summary>
        List<CartItemPSO> cartItems = new List<CartItemPSO>();
        private AppCompatActivity activity;
        private Android.Views.View cartView;

        private Spinner payTermSpinner;
        private Android.Widget.Button btnPlaceOrder, btnClearCart;
        private Android.Widget.ListView lstCart;

        List<PaymentTerms> paymentTerms;

        private AndroidX.AppCompat.Widget.Toolbar toolbar;

        FenviLix.Models.HybrisDataModels.PSOCartItems obj;
        List<FenviLix.Models.HybrisDataModels.Items> ItemLst;
        TextView txtOrderType, txtSKU, txtqty, txtdelete;

        string dealerCode = string.Empty;
        private string term = string.Empty;

        private DatabaseService dbService;
        /// <summary>
        /// Both connections are obtained the same way. The payment-term reads here go through db.
        /// </summary>
        SQLiteConnection db, dealerDB;

        /// <summary>
        /// The connections are opened at construction, before any element or view exists, so later
        /// handlers can query without further setup.
        /// </summary>
        public ProjectSalesOrderCartActivity()
        {
            dbService = new DatabaseService();
            db = DependencyService.Get<ISQLite>().GetConnection();
            dealerDB = DependencyService.Get<ISQLite>().GetConnection();
        }

        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // payTermSpinner is looked up in OnElementChanged, so this binding relies on that
            // method having run first.
            if (e.PropertyName == "Renderer")
            {
                PSOOrderCartPage page = (PSOOrderCartPage)Element;                 

                paymentTerms = db.Table<PaymentTerms>().ToList();
                // With an empty table the spinner gets no adapter and no selection handler, so no
                // term is chosen on this page.
                if (paymentTerms.Count() > 0)
                {
                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleListItem1,
                   paymentTerms.Select(p => p.paymentTermDesc).ToList());
                    payTermSpinner.SetSelection(DealerInfo.payTermSelected);
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }
            }
        }

        /// <summary>
        /// Asks the server for dealer attributes while a loading dialog is shown. A null response
        /// gives a toast and returns null. Otherwise it returns the rows now in the local
        /// PaymentTerms table and also stores them in paymentTerms.
        /// </summary>
        async Task<List<PaymentTerms>> GetPaymentTerms()
        {
            FenviLix.Models.HybrisDataModels.DealerAttributes dealerAttributes = new FenviLix.Models.HybrisDataModels.DealerAttributes();
            DialogService.ShowLoading("Fetching payment terms..");           

            dealerAttributes = await Attribute_Service.fetchAttribsOnline(DealerInfo.dealerCode, "");
            
            DialogService.HideLoading();
            if (dealerAttributes == null)
            {
                DialogService.Toast("Could not fetch Payment Terms. Please refresh the Payment Terms...", 2000);
                return null;

            }
            paymentTerms = db.Table<PaymentTerms>().ToList();
            return paymentTerms;

        }
        private void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The colour change is wrapped so that a missing or non-TextView selected view
                // does not stop the term from being recorded below.
                Spinner spinner = (Spinner)sender;
              
                TextView textViewItem = (TextView)spinner.SelectedView;
                textViewItem.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
            }
            catch (Exception ex)
            {

            }
            // e.Position indexes paymentTerms directly. This lines up because the spinner adapter
            // was built from the same list in the same order.
            term = paymentTerms[e.Position].paymentTermDesc;
            DealerInfo.paymentTermCode = paymentTerms[e.Position].paymentTermCode;
            DialogService.Toast(string.Format("You are placing a Project Sales order for {0} with payment term {1}", DealerInfo.dealerCode, term), 3000);

        }

        /// <summary>
        /// Builds the native view: the toolbar becomes the activity's support action bar with a
        /// back arrow, then the controls are looked up, the handlers are attached and the cart is
        /// loaded.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            activity = this.Context as AppCompatActivity;
            cartView = activity.LayoutInflater.Inflate(Resource.Layout.ProjectSalesOrderCartLayout, this, false);

            toolbar = cartView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            SetupUserInterface();
            SetupEventHandlers();
            // PopulatePicker is async void, so the view is added below before the cart has loaded.
            // The list adapter is set when the download finishes.
            PopulatePicker();

            AddView(cartView);
        }

        /// <summary>
        /// The inflated view is measured and placed to fill exactly the renderer's bounds. For
        /// example, bounds of 0,0,1080,1920 give a 1080 by 1920 view at the origin.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            cartView.Measure(msw, msh);
            cartView.Layout(0, 0, r - l, b - t);
        }

        private void SetupUserInterface()
        {
            txtDealerName = cartView.FindViewById<EditText>(Resource.Id.txtDealerName);
            txtSiteName = cartView.FindViewById<EditText>(Resource.Id.txtSiteName);
            txtOrderType = cartView.FindViewById<TextView>(Resource.Id.txtorderType);
            txtSKU = cartView.FindViewById<TextView>(Resource.Id.txtskuCode);
            txtqty = cartView.FindViewById<TextView>(Resource.Id.txtqty);
            txtdelete = cartView.FindViewById<TextView>(Resource.Id.txtdelete);


            payTermSpinner = cartView.FindViewById<Spinner>(Resource.Id.paytermSpinner);
            lstCart = cartView.FindViewById<Android.Widget.ListView>(Resource.Id.lstCart);
            btnPlaceOrder = cartView.FindViewById<Android.Widget.Button>(Resource.Id.btnPlaceOrder);
            btnClearCart = cartView.FindViewById<Android.Widget.Button>(Resource.Id.btnClearCart);

            // Dealer and site text come from the static DealerInfo, so they show whatever was
            // chosen before this page opened.
            txtDealerName.Text = DealerInfo.displayName;
            txtSiteName.Text = DealerInfo.stpName;
        }

        private void SetupEventHandlers()
        {
            btnPlaceOrder.Click += BtnPlaceOrder_Click;
            

            // Clearing sends every cart line back to the server in one PSOCartItems request. The
            // local list is emptied only when the service reports success.
            btnClearCart.Click += async (object sender, EventArgs e) =>
            {
                
                ItemLst = new List<FenviLix.Models.HybrisDataModels.Items>();

                obj = new FenviLix.Models.HybrisDataModels.PSOCartItems();

                string date = System.DateTime.Now.ToString("dd-MM-yyyy");
                string time = System.DateTime.Now.ToString("HH:mm");

                // An empty cart ends here, before the confirmation dialog is shown.
                if (cartItems.Count <= 0)
                {
                    DialogService.Toast("Please add items to cart!", 2000);
                    return;
                }

                var confirmOrder = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Do you want to clear cart?", "Yes", "No");
                if (confirmOrder == true)
                {
                    DialogService.ShowLoading("Updating Cart....");

                    try
                    {
                        // Each line keeps its server key so the request can name the exact line.
                        // The quantity is sent as text.
                        foreach (var item in cartItems)
                        {
                            ItemLst.Add(new FenviLix.Models.HybrisDataModels.Items()
                            {
                                sku = item.SKU_CODE,
                                value = item.QUANTITY.ToString(),
                                orderType = item.PS_ORDERTYPE,
                                key = item.KEY
                            });
                        }
                    }
                    catch (Exception)
                    {
                    }


                    // The dealer code gets the suffix _01 and the cart id comes from
                    // Values.PSOCart_ID. Most other fields are sent empty, the project-sales flag
                    // is the string "true" and the indicator is "R".
                    obj.dealerCode = DealerInfo.dealerCode+"_01";
                    obj.cartId = Values.PSOCart_ID;
                    obj.delearPlantCode = "";
                    obj.aspectId = "";
                    obj.paymentTerm = "";

                    obj.ordertTypeUrgent = "";                    
                    obj.orderTypeIbb = "";
                    obj.orderTypeProjectSales = "true";

                    obj.stpCode = "";
                    obj.contractorCode = "";
                    obj.date = "";
                    obj.time = "";
                    obj.communicationType = "";
                    obj.idendificationNo = "";
                    obj.scpName = "";
                    obj.scpNumber = "";
                    obj.orderBy = "";
                    obj.remark = "";

                    obj.items = ItemLst;

                    obj.indicator = "R";
                    obj.stockindicator = "green";
                    obj.shadeCode = "";

                    DialogService.ShowLoading("Please wait..");
                    try
                    {
                        var Removed = await OCCServices.ClearCartPSO(obj);
                        DialogService.HideLoading();
                        // Only a result equal to 1 counts as success. Any other value, or an
                        // exception, leaves cartItems and the list as they were.
                        if (Removed.Equals(1))
                        {
                            cartItems.Clear();
                            // A new adapter over the now empty list redraws lstCart.
                            lstCart.Adapter = new CartListPSOAdapter(activity, lstCart, cartItems);
                           
                            DialogService.HideLoading();

                        }
                        else
                        {
                            DialogService.HideLoading();
                        }
                    }
                    catch (Exception ex)
                    {
                        DialogService.HideLoading();
                    }
                    // HideLoading is called again on every path after confirmation, so both
                    // loading dialogs shown above are dismissed.
                    DialogService.HideLoading();
                }
               

            };
        }

        /// <summary>
        /// The check uses the list view's item count, so an adapter that has not been set yet
        /// counts as empty. Otherwise the contractor detail page is pushed modally and the order
        /// goes on from there.
        /// </summary>
        private async  void BtnPlaceOrder_Click(object sender, EventArgs e)
        {

            if (lstCart.Count == 0)
            {
                DialogService.Toast("Please add items to cart!", 2000);
                return;
            }
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new ContractorDetail());

        }

        async void GetCart()
        {
            FenviLix.Models.HybrisDataModels.PSOCartModel data;
            var cartData = await OCCServices.getCartPSO();

            data = cartData;

        }
       
        /// <summary>
        /// Reloads cartItems from the server cart and rebinds lstCart. A null cart or null
        /// skuEntrys shows an empty list with a toast.
        /// </summary>
        private async void PopulatePicker()
        {
            try
            {
                DialogService.ShowLoading("Syncing Cart...");
                cartItems.Clear();
                var UpdatedCart = await OCCServices.getCartPSO();

                if (UpdatedCart == null)
                {
                    DialogService.HideLoading();
                    lstCart.Adapter = new CartListPSOAdapter(this.Context.ApplicationContext, lstCart, cartItems);
                    DialogService.Toast("Cart is empty!!", 2000);
                    return;
                }
                else
                {
                    if (UpdatedCart.skuEntrys == null)
                    {
                        DialogService.HideLoading();
                        lstCart.Adapter = new CartListPSOAdapter(this.Context.ApplicationContext, lstCart, cartItems);
                        DialogService.Toast("Cart is empty!!", 2000);
                        return;
                    }
                }

                // One rebate request is made per SKU and each is awaited in turn, so rebateList[i]
                // lines up with skuEntrys[i]. Three entries cost three round trips.
                List<RebateRoot> rebateList = new List<RebateRoot>();
                for (int i = 0; i < UpdatedCart.skuEntrys.Count(); i++)
                {
                    var rebateData = await OCCServices.getRebateData1(UpdatedCart.skuEntrys[i].productCode, UpdatedCart.skuEntrys[i].skuCode);
                    rebateList.Add(rebateData);
                }
                // If a rebate response lacks a first rebate, the exception ends this loop there.
                // Entries before it keep their new amounts, and later ones keep the rebate value
                // already on the cart entry.
                try
                {
                    if (rebateList != null)
                    {
                        for (int i = 0; i < UpdatedCart.skuEntrys.Count; i++)
                        {
                            UpdatedCart.skuEntrys[i].rebate = rebateList[i].rebates[0].amount;

                        }
                    }
                }
                catch (Exception ex)
                {

                }

                // The server quantity fills the ordered, confirmed and allocated quantities alike,
                // and the unit is fixed to PCS. For example, a quantity of 5 gives 5.0 in all
                // three.
                for (int i = 0; i < UpdatedCart.skuEntrys.Count(); i++)
                {
                    CartItemPSO obj = new CartItemPSO();
                    obj.SKU_CODE = UpdatedCart.skuEntrys[i].skuCode;
                    obj.SKU_DESC = UpdatedCart.skuEntrys[i].skuName;
                    obj.PS_ORDERTYPE = UpdatedCart.skuEntrys[i].psOrderType;
                    obj.KEY = UpdatedCart.skuEntrys[i].key;
                    obj.UNIT = "PCS";
                    obj.QUANTITY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
                    obj.CONF_QUANTITY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
                    obj.ALLOCATED_QTY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
                    obj.IsAddedToCart = true;
                    obj.CONVERSION = UpdatedCart.skuEntrys[i].baseUnitToOtherUnitConversion;
                    obj.RebateAmt = Convert.ToDouble(UpdatedCart.skuEntrys[i].rebate);
                    cartItems.Add(obj);

                }



                lstCart.Adapter = new CartListPSOAdapter(this.Context.ApplicationContext, lstCart, cartItems);
                DialogService.HideLoading();

            }
            catch (Exception ex)
            {
                // Any failure still closes the dialog and binds whatever rows were added before
                // it.
                DialogService.HideLoading();
                lstCart.Adapter = new CartListPSOAdapter(this.Context.ApplicationContext, lstCart, cartItems);


            }
        }



    }
}
