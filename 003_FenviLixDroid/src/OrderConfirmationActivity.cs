/*
 * Renders the confirmation page with a native Android layout instead of Forms views.
 * OnElementChanged inflates the layout, makes its toolbar the activity's action bar and fills the
 * dealer name. OnElementPropertyChanged fills the order numbers, payment term and list once the
 * renderer is attached. OnLayout sizes the inflated view to the renderer's bounds.
 */
using System.ComponentModel;
using Android.Support.V7.App;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Views;

namespace FenviLix.Droid
{
    /// <summary>
    /// Draws OrderConfirmationPage: the placed order numbers, the payment term and the ordered
    /// lines. Back is handled by the page, which ends the order.
    /// </summary>
    public class OrderConfirmationActivity : PageRenderer
    {
        AppCompatActivity activity;
        View confirmationView;
        Android.Support.V7.Widget.Toolbar toolbar;
        TextView txtDealerName, txtOrderNo, txtPaymentTerm;
        ListView lstConfirmation;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            // Context must be an AppCompatActivity; any other host leaves activity null and the
            // next line throws.
            activity = Context as AppCompatActivity;
            confirmationView = activity.LayoutInflater.Inflate(Resource.Layout.OrderConfirmationPage, this, false);

            toolbar = confirmationView.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.update_back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            txtDealerName = confirmationView.FindViewById<TextView>(Resource.Id.txtDealerName);
            txtOrderNo = confirmationView.FindViewById<TextView>(Resource.Id.txtOrderNo);
            txtPaymentTerm = confirmationView.FindViewById<TextView>(Resource.Id.txtPaymentTerm);
            lstConfirmation = confirmationView.FindViewById<ListView>(Resource.Id.list);
            txtDealerName.Text = DealerInfo.displayName;

            AddView(confirmationView);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The page data is filled only on the Renderer property change, relying on
            // OnElementChanged having already found the views.
            if (e.PropertyName == "Renderer")
            {
                var page = (OrderConfirmationPage)Element;
                // Order numbers are joined with commas, e.g. 101 and 102 give "Order No. : 101,
                // 102".
                txtOrderNo.Text = "Order No. : " + string.Join(", ", page.OrderNumbers);
                txtPaymentTerm.Text = "Payment Term : " + page.PaymentTerm;
                lstConfirmation.Adapter = new ConfirmationListAdapter(page.OrderItems);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            // Both specs are exact, so the inflated view fills the renderer: for bounds 0,0 to
            // 1080,1920 it is measured and laid out at 1080 by 1920 from its own origin.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
            confirmationView.Measure(msw, msh);
            confirmationView.Layout(0, 0, r - l, b - t);
        }
    }
}
