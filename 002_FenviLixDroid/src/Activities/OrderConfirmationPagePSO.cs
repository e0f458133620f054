/*
 * Shows the order numbers that a project order produced as a confirmation screen, drawn with
 * native Android views inside a Xamarin.Forms page. The constructor opens the SQLite connection,
 * and OnElementChanged inflates the layout, installs the toolbar and finds the widgets. When the
 * page's "Renderer" property changes, the renderer reads the page's order numbers, dealer code and
 * error text, adds one tappable line per order number, and then resets the order session state.
 * Tapping a number opens that order's details, and the place-new-order button steps back through
 * the modal stack.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

using Android.Preferences;
using Android.Content.PM;

using FenviLix;
using FenviLix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid.Activities;
using SQLite;
using FenviLix.Models.HybrisDataModels;
using Android.Text;
using FenviLix.Models;
using Plugin.CurrentActivity;

namespace FenviLix.Droid.Activities
{
    public class OrderConfirmationPagePSO : PageRenderer
    {
        private AndroidX.AppCompat.App.AppCompatActivity activity;
        private Android.Views.View confirmationView;
        private Android.Widget.Button btnPlaceNewOrder;
        private Android.Widget.Button btnSaveTemplate;
        private Android.Widget.TextView orderNoText;
        private Android.Widget.TextView errorMessage;
        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// Opened once in the constructor; ClearAll uses it to empty the STP, contractor and
        /// payment term tables.
        /// </summary>
        private SQLiteConnection db;
        private List<string> orderNumbers;
        /// <summary>
        /// Read from the page when the Renderer property changes, and passed with each tapped order
        /// number to OrderDetail.
        /// </summary>
        private string dealerCode;
        private LinearLayout linearLayout2;
        private LinearLayout linearError;
        private string paymentTerm;

        public OrderConfirmationPagePSO()
        {
            db = DependencyService.Get<ISQLite>().GetConnection();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = this.Context as AppCompatActivity;
            // Inflating against this with attachToRoot false gives the view layout parameters from
            // the renderer without attaching it; AddView at the end attaches it once the widgets
            // are wired.
            confirmationView = activity.LayoutInflater.Inflate(FenviLix.Droid.Resource.Layout.order_confirm_psoRegular, this, false);
            toolbar = confirmationView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(FenviLix.Droid.Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(FenviLix.Droid.Resource.Drawable.back_arrow);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            // Must run before SetupEventHandlers, which subscribes to the button found here, and
            // before the Renderer property change, which writes to errorMessage and linearLayout2.
            SetupUserInterface();
            SetupEventHandlers();

            AddView(confirmationView);
        }
        /// <summary>
        /// Resets the project order's session fields to empty strings and deletes every row of the
        /// STP, contractor and payment term tables; the signed-in dealer stays.
        /// </summary>
        public void ClearAll()
        {
            DealerInfo.contractorCode = "";
            DealerInfo.paymentTermCode = "";
            DealerInfo.stpCode = "";
            DealerInfo.stpName = "";
            Values.PSOCart_ID = "";
            DealerInfo.stpPlant = "";

            db.DeleteAll<STPData>();
            db.DeleteAll<ContractorData>();
            db.DeleteAll<PaymentTerms>();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Renderer") {
                // Element will be available here

                PSOOrderConfirmationPage page = (PSOOrderConfirmationPage)Element;

                string channelPartner_ID = string.Empty;

                orderNumbers = page.OrderNumbers;
                dealerCode = page.DealerCode;
                // A non-empty error text makes the message visible; an empty one collapses it with
                // Gone, so it takes no space.
                if (page.ErrorMsg != "")
                {
                    errorMessage.Visibility = ViewStates.Visible;
                    errorMessage.Text = page.ErrorMsg;
                }
                else
                {
                    errorMessage.Visibility = ViewStates.Gone;
                }

                // Each order number becomes its own line in linearLayout2. Two numbers give two
                // lines, each opening its own details. An empty list adds nothing.
                for (int i = 0; i < orderNumbers.Count; i++)
                {
                    TextView dynamicText = new TextView(Context)
                    {
                        Text = orderNumbers[i],
                        Gravity = GravityFlags.Center,
                    };
                    dynamicText.SetTextColor(Colors.headerTextColor.ToAndroid());
                    dynamicText.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                    dynamicText.SetTypeface(null, TypefaceStyle.Bold);
                    dynamicText.SetTextIsSelectable(true);
                    dynamicText.Click += DynaText_Click;

                    linearLayout2.AddView(dynamicText);

                }

                // Clearing happens only after the order numbers and dealer code have been read
                // from the page, so the lines shown and their tap handler keep working after the
                // session reset.
                ClearAll();
            }
        }

        public void DynaText_Click(object sender, EventArgs e)
        {
            // Only the order-number TextViews subscribe to this handler, so the cast holds. The
            // text is trimmed before it is used as the order id, so " 4500 " becomes "4500".
            var action = (TextView)sender;

            ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.PushModalAsync(new OrderDetail(action.Text.Trim(), dealerCode));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Exact specs force the inflated view to the renderer's own size. With l=0, t=0,
            // r=1080 and b=1920, it is measured at 1080 by 1920 and laid out at the renderer's
            // origin.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            confirmationView.Measure(msw, msh);
            confirmationView.Layout(0, 0, r - l, b - t);
        }

        private void SetupUserInterface()
        {
            btnPlaceNewOrder = confirmationView.FindViewById<Android.Widget.Button>(FenviLix.Droid.Resource.Id.btnPlaceNewOrder);
            btnSaveTemplate = confirmationView.FindViewById<Android.Widget.Button>(FenviLix.Droid.Resource.Id.btnSaveTemplate);
            orderNoText = confirmationView.FindViewById<Android.Widget.TextView>(FenviLix.Droid.Resource.Id.orderNoText);
            linearLayout2 = confirmationView.FindViewById<Android.Widget.LinearLayout>(FenviLix.Droid.Resource.Id.linearLayout2);
            errorMessage = confirmationView.FindViewById<Android.Widget.TextView>(FenviLix.Droid.Resource.Id.errorMessage);
        }
        private void SetupEventHandlers()
        {

            // Issues six modal pops one after another without awaiting them, to step back through
            // that many modal pages.
            btnPlaceNewOrder.Click += (sender, e) =>
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            };
        }
    }
}
