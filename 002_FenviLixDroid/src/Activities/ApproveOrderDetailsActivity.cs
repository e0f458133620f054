/*
 * Shows one fetched order on Android so that it can be approved or rejected, using a native layout
 * inside a Xamarin.Forms page renderer. OnElementChanged inflates the layout, looks up its views
 * and attaches the two button handlers. When the "Renderer" property changes, the order is fetched
 * with the identifiers from the ApproveOrderDetail element, and the text views and cart list are
 * filled. The fetched order is kept in orderInfo and its entries are copied into item; both button
 * handlers read this shared state. Each handler validates the editable site person fields, asks
 * for confirmation, posts an UpdateOrder through updateorder_PSO and then pops two modal pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using FenviLix.CustomRenderers;
using Acr.UserDialogs;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.OS;
using Android.Views;
using Xamarin.Forms;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Util;
using Android.Text;
using Android.Graphics.Drawables;
using SQLite;
using FenviLix.Models;
using FenviLix.Services;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Droid.Adapters;
using Java.Lang;
using Application = Xamarin.Forms.Application;
using View = Android.Views.View;
using ListView = Android.Widget.ListView;
using ImageButton = Android.Widget.ImageButton;


namespace FenviLix.Droid.Activities
{
    /// <summary>
    /// The class derives from PageRenderer, so its work is driven by the renderer overrides
    /// OnElementChanged, OnElementPropertyChanged and OnLayout below rather than by activity
    /// callbacks.
    /// </summary>
    [Android.App.Activity(Label = "ApproveOrderDetailsActivity")]

    public class ApproveOrderDetailsActivity : PageRenderer
    {
        /// <summary>
        /// The native layout is inflated once in OnElementChanged, and every view field is looked
        /// up from it. OnLayout sizes it to fill the renderer.
        /// </summary>
        View orderView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// This is the host Context cast with "as". It supplies the layout inflater and the support
        /// action bar, and it is the adapter's context, so a host that is not an AppCompatActivity
        /// fails on first use.
        /// </summary>
        AppCompatActivity activity;

        /// <summary>
        /// These read-only text views are filled from the fetched order in OnElementPropertyChanged
        /// and are never read back.
        /// </summary>
        TextView txtOrderNo;
        TextView txtDealerCode;
        TextView txtPaymentTerm;
        TextView txtStatus;
        TextView txtSTPCode;
        TextView txtpsoName;
        TextView txtSTPName;
        TextView txtOrderDate;
        TextView txtContractor;
        /// <summary>
        /// The site person name and number are editable. Both handlers validate and send whatever
        /// text these boxes hold at click time, not the fetched values.
        /// </summary>
        EditText txtScp;
        EditText txtScn;

        public ApproveOrderDetailsActivity()
        {
            flag = false;
        }
        SQLiteConnection db;
        ListView lstPacks;
        bool flag;

        /// <summary>
        /// These values are copied from the page element. orderNumber and dealerCode key the fetch,
        /// while dealerName and orderDate are shown as given because the fetched order does not
        /// supply them here.
        /// </summary>
        string orderNumber;
        string dealerCode;
        string dealerName;
        string stpDetails;
        string orderDate;
        ListView lstCart;
        /// <summary>
        /// This is a scratch value holding one entry's quantity after its ".000" is trimmed. It is
        /// overwritten for each entry while request lines are built.
        /// </summary>
        string newQuantity = "";
        string delvItemBlock = "";
        ImageButton btnMenu;
        /// <summary>
        /// These are the request lines for UpdateOrder. The list is recreated each time a confirmed
        /// approve or reject builds a request.
        /// </summary>
        List<ErpLineEntryData> l1;
        /// <summary>
        /// It starts as an empty OrderInfo and is replaced by the fetch result, which may be null.
        /// Both handlers check it before using orderDetails.
        /// </summary>
        OrderInfo orderInfo = new OrderInfo();
        List<OrderInfo> orderInfo1 = new List<OrderInfo>();
        /// <summary>
        /// It holds the fetched entries that the handlers turn into request lines. Entries are
        /// appended after each handled fetch and not cleared in this class.
        /// </summary>
        List<ProdInfo_OrderInfo> item = new List<ProdInfo_OrderInfo>();

        ImageButton btnApprove;
        ImageButton btnReject;
        /// <summary>
        /// This is the first line of the success alert. It is set just before the alert is built.
        /// </summary>
        string headermsg = "";

        /// <summary>
        /// The order of setup matters: SetupUserInterface must find the buttons before
        /// SetupEventHandlers subscribes to them, and the view is added only once it is wired.
        /// Order data is not loaded here but when the "Renderer" property changes.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            activity = Context as AppCompatActivity;
            // Inflating with no root means no parent layout params are applied, which is why
            // OnLayout measures and places the view itself.
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.ApproveOrderDetails, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btnMenu);
            toolbar = orderView.FindViewById(Resource.Id.toolbar) as AndroidX.AppCompat.Widget.Toolbar;
            // The title is cleared so the toolbar shows no title, and the menu drawable replaces
            // the default navigation icon.
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.menu_icon);

            // The toolbar becomes the activity's support action bar, and enabling home-as-up makes
            // the navigation icon set above visible.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            SetupUserInterface();
            SetupEventHandlers();
            AddView(orderView);
            // Init is called without being awaited and has an empty body, so it adds nothing to
            // the setup order.
            Init();
        }
        async Task Init()
        {

        }
        /// <summary>
        /// Loading happens on the "Renderer" property change, after the renderer is attached to its
        /// element, so Element can be read here. The base call comes first so Forms handling of the
        /// change still runs.
        /// </summary>
        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Renderer")
            {
                // The cast uses "as", so an element of another type gives null and the next line
                // throws.
                var parameter = (Element as ApproveOrderDetail);
                orderNumber = parameter.orderID;
                dealerCode = parameter.dealerCode;
                dealerName = parameter.dealerName;
                stpDetails = parameter.stpDetails;
                orderDate = parameter.orderDate;
                // The loading dialog is hidden on the null-result return and after the list is
                // bound.
                DialogService.ShowLoading("Fetching Order Details!");
                orderInfo = await OCCServices.getOrderDetails(orderNumber, dealerCode, true);
                // On a null result, orderInfo stays null after returning, so both button handlers
                // stop at their "No product found" check.
                if (orderInfo == null)
                {
                    DialogService.Toast("Unable to fetch Details", 2000);
                    DialogService.HideLoading();
                    return;
                }
                // Any exception in this block, such as entries[0] on an empty list, stops filling
                // the remaining text views and is caught and ignored. The list binding after the
                // block still runs.
                try
                {
                    // Only the first entry's reason code is looked up. The scan has no break, so
                    // the last matching reason wins, and if nothing matches the status stays an
                    // empty string.
                    var reasonCode = orderInfo.orderDetails.entries[0].orderReason;
                    string reasonName = string.Empty;
                    for(int i=0;i<orderInfo.orderDetails.orderReasons.Count; i++)
                    {
                        if(reasonCode == orderInfo.orderDetails.orderReasons[i].reasonCode)
                        {
                            reasonName = orderInfo.orderDetails.orderReasons[i].reasonName;
                        }
                    }
                    txtOrderNo.Text = orderInfo.orderDetails.orderNo;
                    txtOrderDate.Text = orderDate;
                    // The fetched dealer code is joined with the name passed in by the page, so
                    // code "D1" and name "Shop" show as "D1 - Shop".
                    txtDealerCode.Text = orderInfo.orderDetails.dealerCode +" - "+ dealerName;
                    txtPaymentTerm.Text = orderInfo.orderDetails.paymentTerms + " - " + orderInfo.orderDetails.paymentDescription;
                    txtSTPName.Text = orderInfo.orderDetails.stpName ;
                    // The site person fields are prefilled from the order but stay editable, so
                    // the user may correct them before approving or rejecting.
                    txtScp.Text = orderInfo.orderDetails.sitePersonName;
                    txtScn.Text = orderInfo.orderDetails.sitePersonNo;
                    txtSTPCode.Text = orderInfo.orderDetails.shipToParty;
                    // The PSO name and, in the handlers, the plant code are taken from the first
                    // entry only.
                    txtpsoName.Text = orderInfo.orderDetails.entries[0].psoName;
                    txtStatus.Text = reasonName;
                    txtContractor.Text = orderInfo.orderDetails.contractor +" - "+ orderInfo.orderDetails.contractorName;
                }
                catch (System.Exception)
                {

                }
                // The adapter shows every fetched entry. GetListViewSize then grows the ListView
                // to the height of all its rows so that it does not scroll on its own.
                lstCart.Adapter = new ApproveOrderDetailsAdapter(activity, lstCart, orderInfo.orderDetails.entries);
                GetListViewSize(lstCart);
                // The entries are copied into item, which both handlers loop over to build request
                // lines.
                foreach (var prod in orderInfo.orderDetails.entries)
                {
                    item.Add(prod);
                }
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// It sums the natural height of each adapter row plus the dividers between rows and sets
        /// that as the list height. For example, 3 rows of 100 px with a 2 px divider give 300 + 2
        /// × 2 = 304. Without an adapter, the height is left unchanged.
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
                // A fresh row view is built for measuring by passing null as the convert view. It
                // is only measured and never attached.
                View listItem = myListAdapter.GetView(size, null, myListView);
                // A measure spec of 0 means UNSPECIFIED with size 0, so each row reports its
                // natural height without any width constraint.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            ViewGroup.LayoutParams params1 = myListView.LayoutParameters;
            // n rows have n - 1 dividers between them, so the divider height is counted one time
            // fewer than the rows.
            params1.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = params1;
        }

        /// <summary>
        /// The inflated native view is not laid out by Forms, so on each layout pass it is measured
        /// exactly to the renderer's bounds and placed at the origin. A renderer from (10,20) to
        /// (410,820) gives the view 400 × 800.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        void SetupUserInterface()
        {
            // An exception during lookup is ignored, which leaves later view fields null and makes
            // their first use fail.
            try
            {
                txtOrderNo = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsOrderNo);
                txtOrderDate = orderView.FindViewById<TextView>(Resource.Id.txtOrderDate);
                txtDealerCode = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsDealerCode);
                txtPaymentTerm = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsPaymentTerm);
                txtSTPCode = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsSTPCode);
                txtSTPName = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsSTPName);
                txtScp = orderView.FindViewById<EditText>(Resource.Id.txtgetorderDetailsSCP);
                txtScn = orderView.FindViewById<EditText>(Resource.Id.txtgetorderDetailsSCN);
                txtpsoName = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsPSOName);
                txtStatus = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsStatus);
                txtContractor = orderView.FindViewById<TextView>(Resource.Id.txtgetorderDetailsContractor);
                lstCart = orderView.FindViewById<ListView>(Resource.Id.lstgetCart);
                btnApprove = orderView.FindViewById<ImageButton>(Resource.Id.btnApprove);
                btnReject = orderView.FindViewById<ImageButton>(Resource.Id.btnReject);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The method is marked async but has no await, so it subscribes synchronously. It must run
        /// after SetupUserInterface has assigned both buttons.
        /// </summary>
        async Task SetupEventHandlers()
        {
            btnApprove.Click += BtnApprove_ClickAsync;
            btnReject.Click += BtnReject_ClickAsync;
        }

        /// <summary>
        /// The guards run in order: item, network, non-empty site person fields, a number of
        /// exactly 10 characters, and an order with at least one entry. Each failure shows a toast
        /// and returns before any request is made, so the user can correct the input and tap again.
        /// </summary>
        public async void BtnReject_ClickAsync(object sender, EventArgs e)
        {
            if (item == null)
            {
                DialogService.Toast(Strings.NO_PRODUCT_IN_CART, 2000);
                return;
            }
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }
            if (txtScp.Text == null || txtScp.Text == string.Empty || txtScn.Text == null || txtScn.Text == string.Empty)
            {
                DialogService.Toast("Please fill all the details", 2000);
                return;
            }
            // Only the length is checked, not the characters. "12345" fails the less-than check,
            // and "12345678901" fails the greater-than check.
            if (txtScn.Text.Length > 10)
            {
                DialogService.Toast("Mobile Number cannot be greater than 10 digits", 2000);
                return;
            }
            if (txtScn.Text.Length < 10)
            {
                DialogService.Toast("Mobile Number cannot be less than 10 digits", 2000);
                return;
            }
            if (orderInfo == null || orderInfo.orderDetails == null || orderInfo.orderDetails.entries == null || orderInfo.orderDetails.entries.Count() == 0)
            {
                DialogService.Toast("No product found in the order", 2000);
                return;
            }
            // This local flag hides the field of the same name. DisplayAlert returns true only
            // when "Yes" is chosen, and "No" ends the handler with nothing sent.
            bool flag = await Application.Current.MainPage.DisplayAlert("Alert", "Do you want to reject order?", "Yes", "No");
            if (flag == true)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                cts.CancelAfter(50000);
                // Header fields come from the fetched order, with fixed codes for channel,
                // division, sales org and header delivery block. Contractor and ship-to are sent
                // as both current and new with the same value, so they stay unchanged, and only
                // the site person fields come from user input.
                UpdateOrder updateOrder = new UpdateOrder();
                l1 = new List<ErpLineEntryData>();
                l1.Clear();
                updateOrder.contractor = orderInfo.orderDetails.contractor;
                updateOrder.contractorNew = orderInfo.orderDetails.contractor;
                updateOrder.dealerCode = orderInfo.orderDetails.dealerCode;
                updateOrder.distChannelCode = "20";
                updateOrder.divisionCode = "01";
                updateOrder.orderNo = orderInfo.orderDetails.orderNo;
                updateOrder.salesOrgCode = "1000";
                updateOrder.faxDetl = orderInfo.orderDetails.faxDetl;
                updateOrder.faxNo = orderInfo.orderDetails.faxNo;
                updateOrder.headerDelvBlock = "21";
                updateOrder.paymentTerms = orderInfo.orderDetails.paymentTerms;
                updateOrder.plantCode = orderInfo.orderDetails.entries[0].plantCode;
                updateOrder.shipToParty = orderInfo.orderDetails.shipToParty;
                updateOrder.shipToPartyNew = orderInfo.orderDetails.shipToParty;
                updateOrder.sitePersonName = txtScp.Text;
                updateOrder.sitePersonNo = txtScn.Text;
                updateOrder.psoName = orderInfo.orderDetails.entries[0].psoName;
                updateOrder.psoNo = orderInfo.orderDetails.entries[0].psoName;
                // Reject sends "ZP5" here and approve sends "ZP3". Apart from this and the dialog
                // texts, the two handlers build the same request, so changes to it belong in both.
                updateOrder.orderReason = "ZP5";
                // Replace removes every ".000" in the quantity, so "12.000" is sent as "12" while
                // "12.500" is sent unchanged.
                foreach (ProdInfo_OrderInfo prodInfo in item)
                {
                    if (prodInfo.quantity.Contains(".000"))
                    {
                        newQuantity = prodInfo.quantity.Replace(".000","");
                    }
                    else
                    {
                        newQuantity = prodInfo.quantity;
                    }
                    // Each field is copied one-to-one from the entry. ZIndicator fills both
                    // zIndicator and newzIndicator, and paymentTerm is always empty.
                    l1.Add(new ErpLineEntryData()
                    {
                        vbeln = prodInfo.vbeln,
                        materialCode = prodInfo.materialCode,
                        quantity = newQuantity,
                        headerBlock = prodInfo.headerBlock,
                        zIndicator = prodInfo.ZIndicator,
                        newzIndicator = prodInfo.ZIndicator,
                        posNo = prodInfo.posNo,
                        bCode = prodInfo.BCode,
                        shadeDesc = prodInfo.shadeDesc,
                        strainer1 = prodInfo.strainer1,
                        strainerQty1 = prodInfo.strainerQty1,
                        strainer2 = prodInfo.strainer2,
                        strainerQty2 = prodInfo.strainerQty2,
                        strainer3 = prodInfo.strainer3,
                        strainerQty3 = prodInfo.strainerQty3,
                        strainer4 = prodInfo.strainer4,
                        strainerQty4 = prodInfo.strainerQty4,
                        strainer5 = prodInfo.strainer5,
                        strainerQty5 = prodInfo.strainerQty5,
                        strainer6 = prodInfo.strainer6,
                        strainerQty6 = prodInfo.strainerQty6,
                        strainer7 = prodInfo.strainer7,
                        strainerQty7 = prodInfo.strainerQty7,
                        strainer8 = prodInfo.strainer8,
                        strainerQty8 = prodInfo.strainerQty8,
                        strainer9 = prodInfo.strainer9,
                        strainerQty9 = prodInfo.strainerQty9,
                        strainer10 = prodInfo.strainer10,
                        strainerQty10 = prodInfo.strainerQty10,
                        itemDelvBlock = prodInfo.itemDelvBlock,
                        productCode = prodInfo.productCode,
                        shadeCode = prodInfo.shadeCode,
                        baseCode = prodInfo.baseCode,
                        netPrice = prodInfo.netPrice,
                        deliveryQty = prodInfo.deliveryQty,
                        conditionTyp = prodInfo.conditionTyp,
                        actualReleTime = prodInfo.actualReleTime,
                        paymentTerm = ""
                    });
                }
                updateOrder.entries = l1;
                // The loading dialog is shown only after the request is built and is hidden in
                // each outcome before its alert.
                DialogService.ShowLoading("Rejecting Order...");
                var msg = "";
                try
                {
                    // The PSO code is read from DealerInfo at send time. Any exception from the
                    // call or from reading the response goes to the catch below.
                    var response = await OCCServices.updateorder_PSO(updateOrder, DealerInfo.psoCode);
                    // Only this exact status message counts as success. Any other value takes the
                    // failure branch.
                    if (response.statusMessage == "Sucess")
                    {
                        headermsg = "Order successfully rejected.";
                        DialogService.HideLoading();
                        // Each returned message is appended with a trailing newline, so two
                        // messages give the header, "\n", then "m1\nm2\n".
                        for (int i=0;i<response.orderDetails.Count(); i++)
                        {
                            msg = msg + response.orderDetails[i].message + "\n";
                        }
                        var message = headermsg + "\n" + msg;
                        DialogService.Alert(message, "Alert", "Ok");
                        // The alert call is not awaited, and two modal pages are popped in
                        // success, failure and exception alike. The user therefore leaves this
                        // screen and the modal beneath it whatever the outcome.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        DialogService.HideLoading();
                        DialogService.Alert("Something went wrong while rejecting order, Please retry again!", "Alert", "Ok");
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                catch (System.Exception)
                {
                    DialogService.HideLoading();
                    DialogService.Alert("Something went wrong while rejecting order, Please retry again.!", "Alert", "Ok");
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
            }
        }

        /// <summary>
        /// It mirrors BtnReject_ClickAsync step for step, with the same guards, request fields and
        /// navigation. Only the confirmation text, the order reason and the result texts differ.
        /// </summary>
        public async void BtnApprove_ClickAsync(object sender, EventArgs e)
        {
            if (item == null)
            {
                DialogService.Toast(Strings.NO_PRODUCT_IN_CART, 2000);
                return;
            }
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }
            if (txtScp.Text == null || txtScp.Text == string.Empty || txtScn.Text == null || txtScn.Text == string.Empty)
            {
                DialogService.Toast("Please fill all the details", 2000);
                return;
            }
            if (txtScn.Text.Length > 10)
            {
                DialogService.Toast("Mobile Number cannot be greater than 10 digits", 2000);
                return;
            }
            if (txtScn.Text.Length < 10)
            {
                DialogService.Toast("Mobile Number cannot be less than 10 digits", 2000);
                return;
            }
            if (orderInfo == null || orderInfo.orderDetails == null || orderInfo.orderDetails.entries == null || orderInfo.orderDetails.entries.Count() == 0)
            {
                DialogService.Toast("No product found in the order", 2000);
                return;
            }
            // Choosing "No" returns without sending, and nothing is changed.
            bool flag = await Application.Current.MainPage.DisplayAlert("Alert", "Do you want to approve order?", "Yes", "No");
            if (flag == true)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                cts.CancelAfter(50000);
                UpdateOrder updateOrder = new UpdateOrder();
                l1 = new List<ErpLineEntryData>();
                l1.Clear();
                updateOrder.contractor = orderInfo.orderDetails.contractor;
                updateOrder.contractorNew = orderInfo.orderDetails.contractor;
                updateOrder.dealerCode = orderInfo.orderDetails.dealerCode;
                updateOrder.distChannelCode = "20";
                updateOrder.divisionCode = "01";
                updateOrder.orderNo = orderInfo.orderDetails.orderNo;
                updateOrder.salesOrgCode = "1000";
                updateOrder.faxDetl = orderInfo.orderDetails.faxDetl;
                updateOrder.faxNo = orderInfo.orderDetails.faxNo;
                updateOrder.headerDelvBlock = "21";
                updateOrder.paymentTerms = orderInfo.orderDetails.paymentTerms;
                updateOrder.plantCode = orderInfo.orderDetails.entries[0].plantCode;
                updateOrder.shipToParty = orderInfo.orderDetails.shipToParty;
                updateOrder.shipToPartyNew = orderInfo.orderDetails.shipToParty;
                updateOrder.sitePersonName = txtScp.Text;
                updateOrder.sitePersonNo = txtScn.Text;
                updateOrder.psoName = orderInfo.orderDetails.entries[0].psoName;
                updateOrder.psoNo = orderInfo.orderDetails.entries[0].psoName;
                // Approve sends "ZP3" as the order reason, where reject sends "ZP5".
                updateOrder.orderReason = "ZP3";
                foreach (ProdInfo_OrderInfo prodInfo in item)
                {
                    // As in reject, every ".000" is removed, so "5.000" becomes "5".
                    if (prodInfo.quantity.Contains(".000"))
                    {
                        newQuantity = prodInfo.quantity.Replace(".000", "");
                    }
                    else
                    {
                        newQuantity = prodInfo.quantity;
                    }
                    l1.Add(new ErpLineEntryData()
                    {
                        vbeln = prodInfo.vbeln,
                        materialCode = prodInfo.materialCode,
                        quantity = newQuantity,
                        headerBlock = prodInfo.headerBlock,
                        zIndicator = prodInfo.ZIndicator,
                        newzIndicator = prodInfo.ZIndicator,
                        posNo = prodInfo.posNo,
                        bCode = prodInfo.BCode,
                        shadeDesc = prodInfo.shadeDesc,
                        strainer1 = prodInfo.strainer1,
                        strainerQty1 = prodInfo.strainerQty1,
                        strainer2 = prodInfo.strainer2,
                        strainerQty2 = prodInfo.strainerQty2,
                        strainer3 = prodInfo.strainer3,
                        strainerQty3 = prodInfo.strainerQty3,
                        strainer4 = prodInfo.strainer4,
                        strainerQty4 = prodInfo.strainerQty4,
                        strainer5 = prodInfo.strainer5,
                        strainerQty5 = prodInfo.strainerQty5,
                        strainer6 = prodInfo.strainer6,
                        strainerQty6 = prodInfo.strainerQty6,
                        strainer7 = prodInfo.strainer7,
                        strainerQty7 = prodInfo.strainerQty7,
                        strainer8 = prodInfo.strainer8,
                        strainerQty8 = prodInfo.strainerQty8,
                        strainer9 = prodInfo.strainer9,
                        strainerQty9 = prodInfo.strainerQty9,
                        strainer10 = prodInfo.strainer10,
                        strainerQty10 = prodInfo.strainerQty10,
                        itemDelvBlock = prodInfo.itemDelvBlock,
                        productCode = prodInfo.productCode,
                        shadeCode = prodInfo.shadeCode,
                        baseCode = prodInfo.baseCode,
                        netPrice = prodInfo.netPrice,
                        deliveryQty = prodInfo.deliveryQty,
                        conditionTyp = prodInfo.conditionTyp,
                        actualReleTime = prodInfo.actualReleTime,
                        paymentTerm = ""
                    });
                }
                updateOrder.entries = l1;
                DialogService.ShowLoading("Approving Order...");
                var msg = "";
                try
                {
                    var response = await OCCServices.updateorder_PSO(updateOrder, DealerInfo.psoCode);
                    // As in reject, only the exact status string counts as success. Failure and
                    // exception still pop both modal pages after showing an alert.
                    if (response.statusMessage == "Sucess")
                    {
                        headermsg = "Order successfully approved.";
                        DialogService.HideLoading();
                        for (int i = 0; i < response.orderDetails.Count(); i++)
                        {
                            msg = msg + response.orderDetails[i].message + "\n";
                        }
                        var message = headermsg + "\n" + msg;
                        DialogService.Alert(message, "Alert", "Ok");
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        DialogService.HideLoading();
                        DialogService.Alert("Something went wrong while approving order, Please retry again!", "Alert", "Ok");
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                catch (System.Exception)
                {
                    DialogService.HideLoading();
                    DialogService.Alert("Something went wrong while approving order, Please retry again.!", "Alert", "Ok");
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
            }
        }
    }
}
