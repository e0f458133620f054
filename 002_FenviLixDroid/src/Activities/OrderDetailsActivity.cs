/*
 * Displays one order's header fields and line entries, fetched from the OCC order service, in a
 * native Android layout hosted inside a Xamarin.Forms page. OnElementChanged inflates the layout,
 * installs the toolbar and looks up every field and the product list. When the page's "Renderer"
 * property changes, the renderer takes the order id and dealer code from the OrderDetail page,
 * shows a loading dialog and awaits the order. It then fills the fields and hands the entries to
 * OrderDetailsAdapter. OnLayout stretches the inflated view over the renderer's full bounds.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid.Activities;
using Xamarin.Forms;
using FenviLix.Droid.Adapters;
using FenviLix.Models;
using System.Threading.Tasks;
using FenviLix.Models.HybrisDataModels;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using System.IO;
using Java.IO;
using File = Java.IO.File;
using Path = System.IO.Path;
using System;
using System.ComponentModel;

namespace FenviLix.Droid.Activities
{
    [Activity(Label = "OrderDetailsActivity")]
    public class OrderDetailsActivity : PageRenderer
    {
        TextView txtOrderNo, txtDealerCode, txtPaymentTerm, txtStatus, txtSTPCode, txtScp, txtScn, txtpsoName;
        TextView txtSTPName, txtOrderDate, txtContractor;
        Android.Views.View orderView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        SQLite.SQLiteConnection db;
        /// <summary>
        /// Starts as an empty object and is replaced by the service result on each Renderer change.
        /// </summary>
        OrderInfo orderInfo = new OrderInfo();
        Android.Widget.ListView lstPacks;
        bool flag;
        string orderNumber;
        string dealerCode;
        string dealerName;
        string stpDetails, orderDate;
        Android.Widget.ListView lstCart;
        Android.Widget.ImageButton btnMenu;


        public OrderDetailsActivity()
        {
            flag = false;
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            activity = Context as AppCompatActivity;
            // Inflated with no parent, so the view gets no layout parameters from the renderer;
            // OnLayout sizes it explicitly instead.
            orderView = activity.LayoutInflater.Inflate(FenviLix.Droid.Resource.Layout.orderDetailsPSOUI, null, false);
            btnMenu = orderView.FindViewById<Android.Widget.ImageButton>(FenviLix.Droid.Resource.Id.btnMenu);
            toolbar = orderView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(FenviLix.Droid.Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(FenviLix.Droid.Resource.Drawable.arrow_back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            SetupUserInterface();
            SetupEventHandlers();

            AddView(orderView);

            Init();
        }


        async Task Init()
        {
        }



        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {
                // Element will be available here

                OrderDetail page = (OrderDetail)Element;

                // The order id and dealer code come from the OrderDetail page. The dealer name is
                // the signed-in dealer's display name, not a value of the fetched order.
                orderNumber = page.orderID;
                dealerCode = page.dealerCode;
                dealerName = DealerInfo.displayName;
                stpDetails = "";
                orderDate = "";

                // The loading dialog stays up across the await. It is hidden both on the null path
                // and after the product list is set.
                DialogService.ShowLoading("Fetching Order Details!");

                orderInfo = await OCCServices.getOrderDetails(orderNumber, dealerCode, false);

                // A null result shows a 2000 ms toast, hides the loading dialog and returns before
                // any field or the list is touched.
                if (orderInfo == null)
                {
                    DialogService.Toast("Unable to fetch Details", 2000);
                    DialogService.HideLoading();
                    return;
                }

                try
                {
                    // The status comes from the first entry's reason code alone. An order with no
                    // entries throws here, so none of the field updates below run.
                    string reasonCode = orderInfo.orderDetails.entries[0].orderReason;
                    string reasonName = string.Empty;

                    // A linear scan maps the reason code to its name. With duplicate codes the
                    // last match wins. With no match the status stays empty: code "Z1" checked
                    // against reasons "A1" and "B2" shows "".
                    for (int i = 0; i < orderInfo.orderDetails.orderReasons.Count; i++)
                    {
                        if (reasonCode == orderInfo.orderDetails.orderReasons[i].reasonCode)
                        {
                            reasonName = orderInfo.orderDetails.orderReasons[i].reasonName;
                        }
                    }

                    txtOrderNo.Text = orderInfo.orderDetails.orderNo;
                    txtOrderDate.Text = orderDate;
                    // Code and name are joined with " - ": dealer code D100 and name Alpha give
                    // "D100 - Alpha". Payment term and contractor below are joined the same way.
                    txtDealerCode.Text = orderInfo.orderDetails.dealerCode + " - " + dealerName;

                    txtPaymentTerm.Text = orderInfo.orderDetails.paymentTerms + " - " + orderInfo.orderDetails.paymentDescription;
                    txtSTPName.Text = orderInfo.orderDetails.stpName;

                    txtScp.Text = orderInfo.orderDetails.sitePersonName;
                    txtScn.Text = orderInfo.orderDetails.sitePersonNo;
                    txtSTPCode.Text = orderInfo.orderDetails.shipToParty;
                    txtpsoName.Text = orderInfo.orderDetails.entries[0].psoName;
                    txtStatus.Text = reasonName;

                    txtContractor.Text = orderInfo.orderDetails.contractor + " - " + orderInfo.orderDetails.contractorName;
                }
                catch (Exception exp)
                {

                }

                // Runs after the try block whether or not filling the fields succeeded. The
                // adapter receives the order's entries and the list view itself.
                lstCart.Adapter = new OrderDetailsAdapter(activity, lstCart, orderInfo.orderDetails.entries);
                DialogService.HideLoading();
            }
        }







        /// <summary>
        /// Exact specs from the renderer's bounds make the inflated layout exactly the renderer's
        /// size. A width r−l of 720 and a height b−t of 1280 measure it at 720 by 1280, positioned
        /// at the renderer's top-left.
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
        /// Must run before the Renderer property change handler, which writes to every field bound
        /// here to a widget id in the inflated layout.
        /// </summary>
        private void SetupUserInterface()
        {
            try
            {

                txtOrderNo = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtOrderNo);
                txtOrderDate = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtOrderDate);
                txtDealerCode = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtDealerName);
                txtPaymentTerm = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtPaymentTerm);
                txtSTPCode = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtSTPCode);
                txtSTPName = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtSTPName);
                txtScp = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtSCP);
                txtScn = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtSCn);
                txtpsoName = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.tvBankName);
                txtStatus = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtStatus);
                txtContractor = orderView.FindViewById<TextView>(FenviLix.Droid.Resource.Id.txtContractor);
                lstCart = orderView.FindViewById<Android.Widget.ListView>(FenviLix.Droid.Resource.Id.lstProduct);
            }
            catch (Exception exp)
            {

            }
        }
        private async Task SetupEventHandlers()
        {

        }
    }
}
