/*
 * Shows the project sales cart as a native Android layout inside a Xamarin.Forms page.
 * OnElementChanged inflates the layout, fills the dealer and site names from DealerInfo and
 * attaches the button handlers. It then starts an asynchronous load that fetches the remote cart,
 * asks for a rebate per entry and binds the resulting cartItems to the list. When the page's
 * Renderer property changes, payment terms are read from local SQLite into a spinner, and a
 * selection writes the chosen term code into DealerInfo. Clear-cart sends the current cartItems to
 * the server and empties the list only on a result of 1. Place-order needs at least one listed
 * item before it opens ContractorDetail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FenviLix.Droid.Activities;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using FenviLix;
using FenviLix.Droid;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using Toolbar = Android.Support.V7.Widget.Toolbar;


[assembly: ExportRenderer(typeof(PSOOrderCartPage), typeof(ProjectSalesOrderCartActivity))]
namespace FenviLix.Droid.Activities
{
  [Activity(Label = "ProjectSalesOrderCartActivity")]
  public class ProjectSalesOrderCartActivity : PageRenderer
  {
    private EditText txtDealerName;
    private EditText txtSiteName;
    private AppCompatActivity activity;
    private View cartView;
    private Spinner payTermSpinner;
    private Button btnPlaceOrder;
    private Button btnClearCart;
    private ListView lstCart1;
    /// <summary>
    /// The same list instance is passed to every CartListPSOAdapter, so clearing it and binding a
    /// new adapter shows an empty cart.
    /// </summary>
    private List<CartItemPSO> cartItems = new List<CartItemPSO>();
    /// <summary>
    /// Must stay in the same order as the spinner's items, because the selection handler indexes
    /// this list by spinner position.
    /// </summary>
    private List<PaymentTerms> paymentTerms;

    private String dealerCode = string.Empty;
    private String term = string.Empty;
    private Toolbar toolbar;
    /// <summary>
    /// obj and ItemLst are rebuilt from scratch on each clear-cart confirmation.
    /// </summary>
    private PSOCartItems obj;
    private List<Items> ItemLst;

    private TextView txtOrderType;
    private TextView txtSKU;
    private TextView txtqty;
    private TextView txtdelete;

    private DatabaseService dbService;
    private SQLiteConnection db;
    private SQLiteConnection dealerDB;

    public ProjectSalesOrderCartActivity()
    {
      dbService = new DatabaseService();
      // db is the connection this class reads payment terms from.
      db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
      dealerDB = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
    }

    protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged(sender, e);

      // Terms are loaded only on the Renderer property change, after OnElementChanged has assigned
      // payTermSpinner; with no stored terms, the spinner gets no adapter and no selection
      // handler.
      if (e.PropertyName.Equals("Renderer"))
      {
        var element = (PSOOrderCartPage)Element;
        paymentTerms = db.Table<PaymentTerms>().ToList();

        if (paymentTerms.Count() > 0)
        {
          // Only the descriptions are shown, and their positions match paymentTerms one to one.
          payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
          // DealerInfo.payTermSelected is used as a position, so it must be a valid index into the
          // stored terms.
          payTermSpinner.SetSelection(DealerInfo.payTermSelected);
          payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
        }
      }
    }

    private async Task<List<PaymentTerms>> GetPaymentTerms()
    {
      var terms = new DealerAttributes();
      DialogService.ShowLoading("Fetching payment terms..");
      var attrib = await Attribute_Service.fetchAttribsOnline(DealerInfo.dealerCode, "", "20");
      DialogService.HideLoading();

      if (attrib == null)
      {
        DialogService.Toast("Could not fetch Payment Terms. Please refresh the Payment Terms...", 2000);
        return null;
      }

      paymentTerms = db.Table<PaymentTerms>().ToList();
      return paymentTerms;
    }

    /// <summary>
    /// Maps the spinner position back to a term; for example, position 2 takes the description and
    /// code of the third stored term.
    /// </summary>
    private void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
    {
      term = paymentTerms[e.Position].paymentTermDesc;
      DealerInfo.paymentTermCode = paymentTerms[e.Position].paymentTermCode;

      DialogService.Toast(String.Format("You are placing a Project Sales order for {0} with payment term {1}", DealerInfo.dealerCode, term), 3000);
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
    {
      activity = (Context as AppCompatActivity);
      // Inflated with this renderer as root but not attached, so the XML layout params resolve
      // against it while AddView below does the attaching.
      cartView = activity.LayoutInflater.Inflate(Resource.Layout.activity_order_list_page, this, false);
      toolbar = cartView.FindViewById<Toolbar>(Resource.Id.toolbar);
      toolbar.Title = "";
      toolbar.SetNavigationIcon(Resource.Drawable.back_icon);

      activity.SetSupportActionBar(toolbar);
      activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
      activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
      // The order matters: the handlers and the cart load both use views that SetupUserInterface
      // assigns.
      SetupUserInterface();
      SetupEventHandlers();
      // PopulatePicker is async void, so AddView runs while the cart is still loading.
      PopulatePicker();
      AddView(cartView);
    }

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
      txtOrderType = cartView.FindViewById<TextView>(Resource.Id.txtOrderType);
      txtSKU = cartView.FindViewById<TextView>(Resource.Id.txtSKUCOde);
      payTermSpinner = cartView.FindViewById<Spinner>(Resource.Id.payTermPicker);
      lstCart1 = cartView.FindViewById<ListView>(Resource.Id.lstCart);
      btnPlaceOrder = cartView.FindViewById<Button>(Resource.Id.btnPlaceOrder);
      btnClearCart = cartView.FindViewById<Button>(Resource.Id.btnCartSync);

      txtDealerName.Text = DealerInfo.displayName;
      txtSiteName.Text = DealerInfo.stpName;
    }

    private void SetupEventHandlers()
    {
      btnPlaceOrder.Click += BtnPlaceOrder_Click;

      btnClearCart.Click += async delegate
      {
        ItemLst = new List<Items>();
        obj = new PSOCartItems();
        String UTCDate = DateTime.Now.ToString("dd-MM-yyyy");
        String time = DateTime.Now.ToString("HH:mm");
        // With nothing in the local cart, no request is built or sent.
        if (cartItems.Count <= 0)
        {
          DialogService.Toast("Please add items to cart!", 2000);
        }
        else
        {
          // Choosing "No" ends the handler with the cart unchanged.
          if (await App.Current.MainPage.DisplayAlert("Alert", "Do you want to clear cart?", "Yes", "No"))
          {
            DialogService.ShowLoading("Updating Cart....");

            try
            {
              // Each cart row becomes one request item, with the quantity sent as text; for
              // example, QUANTITY 5.0 becomes "5".
              foreach (CartItemPSO oData in cartItems)
              {
                ItemLst.Add(new Items
                {
                  sku = oData.SKU_CODE,
                  value = oData.QUANTITY.ToString(),
                  orderType = oData.PS_ORDERTYPE,
                  key = oData.KEY
                });
              }
            }
            catch (Exception ex)
            {
            }

            // The dealer code gets an "_01" suffix (for example "D100" becomes "D100_01"), and the
            // cart id comes from Values.PSOCart_ID. Only the project-sales flag, indicator, stock
            // indicator and item list carry values; every other field is sent blank.
            obj.dealerCode = DealerInfo.dealerCode + "_01";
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
              // Only a result of 1 clears the local list; any other result or an exception leaves
              // the shown cart as it was, and the loading dialog is hidden on every path.
              int fetchResult = await OCCServices.ClearCartPSO(obj);
              DialogService.HideLoading();
              if (fetchResult.Equals(1))
              {
                cartItems.Clear();
                lstCart1.Adapter = new CartListPSOAdapter(activity, lstCart1, cartItems);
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
            DialogService.HideLoading();
          }
        }
      };
    }

    async void BtnPlaceOrder_Click(object sender, EventArgs e)
    {
      // Count comes from the adapter bound to the list, so an empty cartItems binding gives 0 and
      // blocks navigation.
      if (lstCart1.Count == 0)
      {
        DialogService.Toast("Please add items to cart!", 2000);
        return;
      }

      await ((VisualElement)Xamarin.Forms.Application.Current.MainPage).Navigation.PushModalAsync(new ContractorDetail());
    }

    async void GetCart()
    {
      var Orders = await OCCServices.getCartPSO();
    }

    /// <summary>
    /// Loads the cart despite its name: fetches it, adds rebates and binds every entry to lstCart1.
    /// </summary>
    private async void PopulatePicker()
    {
      try
      {
        DialogService.ShowLoading("Syncing Cart...");
        // Clearing first means every rebinding below, including the one in the exception path,
        // shows only entries from this fetch.
        cartItems.Clear();
        PSOCartModel UpdatedCart = await OCCServices.getCartPSO();
        // A null cart and a cart with null skuEntrys both end the same way: an empty list is bound
        // and an empty-cart toast is shown.
        if (UpdatedCart == null)
        {
          DialogService.HideLoading();
          lstCart1.Adapter = new CartListPSOAdapter(activity.ApplicationContext, lstCart1, cartItems);
          DialogService.Toast("Cart is empty!!", 2000);
          return;
        }
        if (UpdatedCart.skuEntrys == null)
        {
          DialogService.HideLoading();
          lstCart1.Adapter = new CartListPSOAdapter(activity.ApplicationContext, lstCart1, cartItems);
          DialogService.Toast("Cart is empty!!", 2000);
          return;
        }

        var rebateList = new List<RebateRoot>();
        // Rebate requests run one at a time in entry order, so rebateList[i] belongs to
        // skuEntrys[i]; three entries mean three sequential calls. If any call throws, the outer
        // catch binds the still-empty cartItems.
        for (int i = 0; i < UpdatedCart.skuEntrys.Count(); i++)
        {
          var rebateResult = await OCCServices.getRebateData1(UpdatedCart.skuEntrys[i].productCode, UpdatedCart.skuEntrys[i].skuCode);
          rebateList.Add(rebateResult);
        }

        try
        {
          if (rebateList != null)
          {
            // An entry with no rebate data keeps its existing rebate value; later entries are
            // still filled.
            for (int i = 0; i < UpdatedCart.skuEntrys.Count; i++)
            {
              // Only the first rebate's amount is used for an entry.
              if (rebateList[i] != null && rebateList[i].rebates != null && rebateList[i].rebates.Any())
                UpdatedCart.skuEntrys[i].rebate = rebateList[i].rebates[0].amount;
            }
          }
        }
        catch (Exception ex)
        {
        }

        for (int i = 0; i < UpdatedCart.skuEntrys.Count(); i++)
        {
          CartItemPSO cart = new CartItemPSO();
          cart.SKU_CODE = UpdatedCart.skuEntrys[i].skuCode;
          cart.SKU_DESC = UpdatedCart.skuEntrys[i].skuName;
          cart.PS_ORDERTYPE = UpdatedCart.skuEntrys[i].psOrderType;
          cart.KEY = UpdatedCart.skuEntrys[i].key;
          // The unit is always "PCS", and one server quantity fills all three quantity fields; for
          // example, quantity "12" gives 12.0 in each.
          cart.UNIT = "PCS";
          cart.QUANTITY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
          cart.CONF_QUANTITY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
          cart.ALLOCATED_QTY = Convert.ToDouble(UpdatedCart.skuEntrys[i].quantity);
          cart.IsAddedToCart = true;
          cart.CONVERSION = UpdatedCart.skuEntrys[i].baseUnitToOtherUnitConversion;
          cart.RebateAmt = Convert.ToDouble(UpdatedCart.skuEntrys[i].rebate);

          cartItems.Add(cart);
        }
        // The adapters in this method are built with the application context, while the clear-cart
        // handler uses the activity.
        lstCart1.Adapter = new CartListPSOAdapter(activity.ApplicationContext, lstCart1, cartItems);
        DialogService.HideLoading();
      }
      catch (Exception ex)
      {
        // Binds whatever rows were added before the failure, so a partial cart can be shown.
        DialogService.HideLoading();
        lstCart1.Adapter = new CartListPSOAdapter(activity.ApplicationContext, lstCart1, cartItems);
      }
    }

  }
}
