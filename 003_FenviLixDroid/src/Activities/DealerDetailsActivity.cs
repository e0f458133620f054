/*
 * Renders the dealer details step of the project sales flow as a native Android form: the dealer's
 * code and name, a searchable STP list, a payment-term spinner, and buttons to clear the STP or
 * continue. OnElementChanged inflates the layout, binds widgets and click handlers, and starts
 * loading payment terms. It then starts Init, which fills the STP autocomplete from the dealer
 * database or the server. Choosing an STP writes its code and name into the shared DealerInfo
 * state and refreshes the ContractorData table that ContractorDetailsActivity also reads. Choosing
 * a payment term records its code there too, and Place Order continues only once an STP code is
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Java.IO;
using Java.Lang;
using SQLite;
using Exception = System.Exception;
using String = System.String;
using Object = Java.Lang.Object;
using Application = Xamarin.Forms.Application;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ImageButton = Android.Widget.ImageButton;
using ListView = Android.Widget.ListView;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
namespace FenviLix.Droid.Activities
{
    [Activity(Label = "DealerDetailsActivity")]
    public class DealerDetailsActivity : PageRenderer
    {
        Android.Widget.EditText txtDealerName;
        Android.Widget.EditText txtDealerCode;
        Android.Widget.AutoCompleteTextView txtSTP;
        Android.Widget.Spinner payTermSpinner;
        Android.Widget.Button btnRepeatOrder;
        Android.Widget.Button btnPlaceOrder;
        Android.Widget.Button btnClearCart;
        View orderView;
        Toolbar toolbar;
        AppCompatActivity activity;

        /// <summary>
        /// Backs both the spinner adapter and PayTermSpinner_ItemSelected, which indexes it by
        /// spinner position, so the adapter must be built from the list currently held here for
        /// positions to line up.
        /// </summary>
        List<PaymentTerms> paymentTerms;
        string term = string.Empty;
        List<STPData> packs = new List<STPData>();
        SQLiteConnection db;
        SQLiteConnection dealerDB;
        ImageButton btnMenu;

        ListView lstPacks;

        /// <summary>
        /// Set when an STP is chosen from either list and cleared by the clear button.
        /// </summary>
        bool flag;
        Android.Widget.EditText txtStpPlant;
        /// <summary>
        /// STP rows offered in the autocomplete; TxtSTP_ItemClick resolves taps against this list.
        /// </summary>
        List<STPData> stpdata;

        /// <summary>
        /// The dealer connection is named after DealerInfo.dealerCode, so that code must be set
        /// before construction, as in ContractorDetailsActivity.
        /// </summary>
        public DealerDetailsActivity()
        {
            db = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection("dealerapp");
            dealerDB = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection(DealerInfo.dealerCode);
        }

        /// <summary>
        /// FetchPaymentTerms and Init are both started without awaiting, so payment terms and STPs
        /// load while the page is already attached; the widgets must exist first because both write
        /// to them when their data arrives.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            
            
            activity = Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.DealerDetailsPage, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btnMenu);

            // Find our toolbar from the layout and set it
            toolbar = orderView.FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.back);
            activity.SetSupportActionBar(toolbar);

            // Enable the back button in the toolbar
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            SetupUserInterface();
            SetupEventHandlers();
            FetchPaymentTerms();
            AddView(orderView);

            Init();
        }

        private async Task Init()
        {
            stpdata = new List<STPData>();
            var stp = dealerDB.Table<STPData>();
            
            if (stp.Count() <= 0)
            {
                // An empty STP table (the home has not stored it yet) fetches the list.
                stpdata = await OCCServices.getAllSTPList(DealerInfo.dealerCode) ?? stpdata;
                // The ?? fallback keeps stpdata non-null, so an unavailable server list ends as an
                // empty autocomplete. Any rows that do arrive are stored so later visits read them
                // locally.
                if (stpdata != null)
                {
                    dealerDB.InsertAll(stpdata, true);
                }
            }
            else
            {
                stpdata = stp.ToList();
            }
            // Keeps the first row per code, and shows each row's ToString text, which is what
            // TxtSTP_ItemClick matches on.
            var stpfilter = stpdata.GroupBy(p => p.code)
                .Select(g => g.First());


            txtSTP.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, stpfilter.Select(p => p.ToString()).ToList());
            txtSTP.ItemClick += TxtSTP_ItemClick;
            // On finger lift, a touch within the right drawable's width of the field's right edge
            // opens the dropdown, for example RawX of 652 or more when Right is 700 and the icon
            // is 48 pixels wide.
            txtSTP.Touch += (sender, args) =>
            {
                int DRAWABLE_RIGHT = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    DRAWABLE_RIGHT = txtSTP.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= txtSTP.Right - DRAWABLE_RIGHT)
                    {
                        txtSTP.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
            txtSTP.TextChanged += (sender, args) =>
            {
                var text = args.Text.Any();
            };
        }
        /// <summary>
        /// Finds the first STP whose ToString equals the tapped text and stores its code and name
        /// in DealerInfo. It then starts the contractor refresh without awaiting it, so the handler
        /// returns while the fetch is still running.
        /// </summary>
        private async void TxtSTP_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            View listitem = e.View;
            TextView selectedText = (TextView)listitem;

            var result = from p in stpdata
                         where p.ToString().Equals(selectedText.Text)
                         select p;

            DealerInfo.stpCode = result.FirstOrDefault().code;
            DealerInfo.stpName = result.FirstOrDefault().name;
            flag = true;

            getContractorDetails();

        }

        /// <summary>
        /// When the Renderer property changes, the spinner is filled from payment terms already
        /// stored in the app database. If none are stored and the device is online, they are
        /// fetched through GetPaymentTerms; offline, an error is shown. DealerInfo.payTermSelected
        /// takes the spinner position right after each adapter is set.
        /// </summary>
        protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {
                var pageRenderer = (DealerDetail)Element;

                paymentTerms = db.Table<PaymentTerms>().ToList();

                if (paymentTerms.Count() > 0)
                {
                    payTermSpinner.Adapter = new ArrayAdapter<String>(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                    DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }
                else
                {
                    if (ConnectivityService.IsConnected)
                    {
                        paymentTerms = await GetPaymentTerms();

                        if (paymentTerms == null)
                        {
                            return;
                        }
                        else
                        {
                            payTermSpinner.Adapter = new ArrayAdapter<String>(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                            DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
                            payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                        }
                    }
                    else
                    {
                        DialogService.ShowError(Strings.NO_INTERNET_CONNECTION, 2000);
                    }
                }
            }

        }
        /// <summary>
        /// Calls the attribute service with the dealer code, an empty string and "20". A null
        /// result shows a toast and returns null. Otherwise the returned object is not read: the
        /// terms come from the PaymentTerms table of the app database. The paymentTerms field is
        /// also overwritten as a side effect.
        /// </summary>
        private async Task<List<PaymentTerms>> GetPaymentTerms()
        {
            DealerAttributes att = new DealerAttributes();
            DialogService.ShowLoading("Fetching payment terms..");

            att = await Attribute_Service.fetchAttribsOnline(DealerInfo.dealerCode, "", "20");

            DialogService.HideLoading();
            if (att == null)
            {
                DialogService.Toast("Could not fetch Payment Terms. Please refresh the Payment Terms...", 2000);
                return null;
            }
            paymentTerms = db.Table<PaymentTerms>().ToList();

            return paymentTerms;
        }

        /// <summary>
        /// Always fetches online, unlike OnElementPropertyChanged. After the spinner is filled, it
        /// selects the first term whose code equals Values.defaultPT; with terms A, B, C and
        /// defaultPT B, position 1 is selected, and the selection change reaches
        /// PayTermSpinner_ItemSelected, which records B in DealerInfo. With no match, the spinner
        /// keeps its initial position.
        /// </summary>
        public async void FetchPaymentTerms()
        {
            paymentTerms = await GetPaymentTerms();
            if (paymentTerms == null)
            {
                return;
            }
            else
            {
                payTermSpinner.Adapter = new ArrayAdapter<String>(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, paymentTerms.Select(p => p.paymentTermDesc).ToList());
                DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
                payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                for (int i = 0; i < paymentTerms.Count(); i++)
                {
                    if (Values.defaultPT == paymentTerms[i].paymentTermCode)
                    {
                        payTermSpinner.SetSelection(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the spinner position as a direct index into paymentTerms, records that term's code
        /// and the position in DealerInfo, and toasts the dealer code with the chosen description.
        /// </summary>
        private void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            term = paymentTerms[e.Position].paymentTermDesc;
            DealerInfo.paymentTermCode = paymentTerms[e.Position].paymentTermCode;
            DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
            DialogService.Toast(String.Format("You are placing a Project Sales order for {0} with payment term {1}", DealerInfo.dealerCode, term), 3000);
        }

        /// <summary>
        /// Measures the inflated view exactly to the renderer's width and height and places it at
        /// the origin on every layout pass.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = View.MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = View.MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        /// <summary>
        /// Exceptions from the lookups are swallowed, leaving later fields null for the code that
        /// uses them.
        /// </summary>
        void SetupUserInterface()
        {
            try
            {
                txtDealerCode = orderView.FindViewById<EditText>(Resource.Id.txtDealerCode);
                txtDealerName = orderView.FindViewById<EditText>(Resource.Id.txtDealerName);
                txtStpPlant = orderView.FindViewById<EditText>(Resource.Id.txtStpPlant);

                txtSTP = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtSTP);
                payTermSpinner = orderView.FindViewById<Spinner>(Resource.Id.paytermSpinner);
                btnPlaceOrder = orderView.FindViewById<Button>(Resource.Id.btnPlaceOrder);
                btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnClearCart);
                btnRepeatOrder = orderView.FindViewById<Button>(Resource.Id.btnRepeatOrder);

                lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstPacks);
                txtDealerCode.Text = DealerInfo.dealerCode;
                txtDealerName.Text = DealerInfo.displayName;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Has no awaits, so it runs synchronously when called; it must follow SetupUserInterface
        /// because the buttons are assigned there.
        /// </summary>
        private async Task SetupEventHandlers()
        {
            btnPlaceOrder.Click += BtnPlaceOrder_Click;
            btnClearCart.Click += BtnClearCart_Click;
        }

        private void TxtsCode_Click(object sender, View.TouchEventArgs e)
        {
            // The modal push is not awaited.
            Application.Current.MainPage.Navigation.PushModalAsync(new STPDetails());
        }

        /// <summary>
        /// Clears the STP and plant fields and the shared STP code and plant, so
        /// BtnPlaceOrder_Click refuses to continue until another STP is chosen.
        /// </summary>
        private void BtnClearCart_Click(object sender, EventArgs e)
        {
            txtSTP.Text = string.Empty;
            txtStpPlant.Text = string.Empty;
            DealerInfo.stpCode = string.Empty;
            DealerInfo.stpPlant = string.Empty;
            Clear();
            flag = false;
        }

        /// <summary>
        /// Reads the row's code and name TextViews and shows them as "code-name", so S01 and North
        /// become "S01-North". It stores both in DealerInfo, starts the contractor refresh without
        /// awaiting it, and resets packs.
        /// </summary>
        public void LstPacks_ItemClickAsync(object sender, AdapterView.ItemClickEventArgs e)
        {
            var code = e.View.FindViewById<TextView>(Resource.Id.code).Text;
            var hsub = e.View.FindViewById<TextView>(Resource.Id.name).Text;
            txtSTP.Text = code + "-" + hsub;
            DealerInfo.stpCode = code;
            DealerInfo.stpName = hsub;
            flag = true;

            getContractorDetails();
            
            Clear();
        }

        /// <summary>
        /// Replaces the ContractorData table in the dealer database with the server list in one
        /// transaction, or leaves it unchanged on a null result. In both cases it then shows
        /// DealerInfo.stpPlant in the plant field.
        /// </summary>
        public async Task getContractorDetails()
        {
            List<ContractorData> condata = new List<ContractorData>();
            DialogService.ShowLoading("Fetching Contractor Details");
            var result = await OCCServices.getAllContractorList();
            DialogService.HideLoading();
            ContractorData details = new ContractorData();

            if (result != null)
            {
                foreach (var contractor in result)
                {
                    condata.Add(new ContractorData() { code = contractor.code, name = contractor.name });
                }
                dealerDB.DeleteAll<ContractorData>();
                dealerDB.InsertAll(condata, true);
            }
            else
            {
                DialogService.HideLoading();
            }
            txtStpPlant.Text = DealerInfo.stpPlant;
        }
        
        /// <summary>
        /// Replaces packs with a new empty list rather than clearing the existing one.
        /// </summary>
        private void Clear() 
        {
            packs = new List<STPData>();
        }

        /// <summary>
        /// Sets a list's height to the sum of every row's measured height plus one divider between
        /// each pair of rows; three 100-pixel rows with 2-pixel dividers give 300 + 2 × 2 = 304.
        /// Each row view is created fresh and measured with unspecified specs, so it takes its
        /// content size. A list with no adapter is left untouched.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                return;
            }
            //set listAdapter in loop for get final size
            int totalHeight = 0;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                View listItem = myListAdapter.GetView(size, null, myListView);
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            ViewGroup.LayoutParams param = myListView.LayoutParameters;
            param.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = param;
        }

        /// <summary>
        /// The STP code is the only requirement before the project sales order page is pushed; the
        /// push is not awaited.
        /// </summary>
        private void BtnPlaceOrder_Click(object sender, EventArgs e)
        {
            if (DealerInfo.stpCode == null || DealerInfo.stpCode == String.Empty)
            {
                DialogService.Toast("Please select STP Code", 2000);
                return;
            }

            Application.Current.MainPage.Navigation.PushModalAsync(new ProjectSalesOrder());
        }

    }
}
