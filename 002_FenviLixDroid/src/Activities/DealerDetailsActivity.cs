/*
 * Renders a Xamarin.Forms page as a native Android screen for starting a project sales order. The
 * user enters a dealer code and the dealer is fetched online. For dealers of type "PROJECT_SALES"
 * the payment-term spinner, the ship-to party (STP) suggestions and a PSO cart ID are then filled
 * in. Choices are written into the static DealerInfo and Values holders rather than kept on the
 * renderer. Local SQLite tables (PaymentTerms, STPData, ContractorData) act as caches that are
 * replaced after online fetches and emptied by the clear button. OnElementChanged must run first,
 * because it inflates the layout and finds every view the handlers use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using FenviLix.Services;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Models;
using FenviLix.Models.OCCModels;
using Xamarin.Forms.Platform.Android;
using Acr.UserDialogs;
using System.Threading.Tasks;
using static Android.Provider.MediaStore;
using static Android.Widget.AdapterView;
using Application = Xamarin.Forms.Application;
using Android.Text;
using System.ComponentModel;
using System.Reflection.Emit;

namespace FenviLix.Droid.Activities
{
    /// <summary>
    /// Replaces the Forms page content with the inflated activity_commercialorder layout, which
    /// OnLayout sizes by hand to fill the renderer.
    /// </summary>
    [Activity(Label = "DealerDetailsActivity")]
    public class DealerDetailsActivity : PageRenderer
    {
        EditText txtDealerName;
        EditText txtDealerCode;
        EditText txtsCode;
        EditText txtDCode;
        EditText txtStpPlant;
        AutoCompleteTextView txtSTP;
        Spinner payTermSpinner;
        Button btnRepeatOrder, btnPlaceOrder, btnClearCart;
        View orderView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        ImageButton btnMenu, btnSubmit, btnSearch, btnresync;

        /// <summary>
        /// The list's order matches the spinner adapter built from it, so
        /// PayTermSpinner_ItemSelected can map a spinner position straight back to an entry;
        /// whenever the adapter is rebuilt, this list must be reloaded with it.
        /// </summary>
        List<PaymentTerms> paymentTerms;
        string term = string.Empty;

        /// <summary>
        /// Opened once in the constructor through DependencyService and shared by every cache read
        /// and write below.
        /// </summary>
        SQLite.SQLiteConnection db;
        ListView lstPacks;
        List<STPData> packs = new List<STPData>();
        /// <summary>
        /// Set true once a dealer or STP has been picked, and false on clear or on a fresh partial
        /// STP search.
        /// </summary>
        bool flag;
        /// <summary>
        /// Ship-to parties for the current dealer; it is cleared before each getSTPDetails call
        /// because that method appends to it.
        /// </summary>
        List<STPData> stpdata;
        public DealerDetailsActivity() {
            db = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection();
            flag = false;
            stpdata = new List<STPData>();
        }

        /// <summary>
        /// Order matters: views are found before handlers are attached, since each += uses a field
        /// that SetupUserInterface assigns, and a view that is not found leaves that field null.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = Context as AppCompatActivity;
            // Inflated with no parent and not attached, so its size comes only from the Measure
            // and Layout calls in OnLayout.
            orderView = ((Activity)activity).LayoutInflater.Inflate(Resource.Layout.activity_commercialorder, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btnMenu);

            toolbar = (AndroidX.AppCompat.Widget.Toolbar)orderView.FindViewById(Resource.Id.toolbar);
            toolbar.Title = "";

            toolbar.SetNavigationIcon(Resource.Drawable.ic_back_device);
            // The toolbar becomes the support action bar, with the back-device icon used as the up
            // arrow.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            SetupUserInterface();
            SetupEventHandlers();
            AddView(orderView);
            await Init();
        }

        private async Task Init()
        {

        }

        /// <summary>
        /// Reacts only to the "Renderer" property change and fills the spinner from the cached
        /// PaymentTerms table without a network call; if the table is empty, the spinner gets no
        /// adapter.
        /// </summary>
        protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {
                var element = (DealerDetail)Element;

                paymentTerms = db.Table<PaymentTerms>().ToList();
                if (paymentTerms.Count() > 0)
                {
                    //creating the adapter for populating the payment terms in spinner
                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList<string>());
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }
            }
        }

        /// <summary>
        /// Calls fetchAttribsOnline for the typed dealer code. Only on a non-null result does it
        /// reread PaymentTerms from the local table; otherwise it toasts and returns null.
        /// </summary>
        private async Task<List<PaymentTerms>> GetPaymentTerms()
        {
            DealerAttributes dealerAttribute = new DealerAttributes();
            DialogService.ShowLoading("Fetching payment terms..");
            dealerAttribute = await Attribute_Service.fetchAttribsOnline(txtDCode.Text, "");
            DialogService.HideLoading();
            if (dealerAttribute == null)
            {
                DialogService.Toast("Could not fetch Payment Terms. Please refresh the Payment Terms...", 2000);
                return null;
            }
            paymentTerms = db.Table<PaymentTerms>().ToList();
            return paymentTerms;
        }

        /// <summary>
        /// Recolours the selected row black; a failure there, such as SelectedView not being a
        /// TextView, is ignored. Then e.Position indexes paymentTerms, so position 2 stores
        /// paymentTerms[2]'s code and description in DealerInfo.
        /// </summary>
        private void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                var spinner = (Spinner)sender;
                var selectText = (TextView)spinner.SelectedView;
                selectText.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
            }
            catch (Exception)
            {
            }
            DealerInfo.paymentTermCode = paymentTerms[e.Position].paymentTermCode;
            DealerInfo.paymentTermDesc = paymentTerms[e.Position].paymentTermDesc;
            DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
            DialogService.Toast(string.Format("You are placing a Project Sales order for {0} with payment term {1}", DealerInfo.dealerCode, DealerInfo.paymentTermDesc), 3000);
        }

        /// <summary>
        /// Forces orderView to fill the renderer exactly. For l=0, t=0, r=1080, b=1920 it is
        /// measured at 1080x1920 and laid out from 0,0, since child coordinates are relative to
        /// this view.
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
        /// Any exception while finding views is ignored, so a missing id simply leaves its field
        /// null.
        /// </summary>
        private void SetupUserInterface()
        {
            try
            {
                txtDCode = orderView.FindViewById<EditText>(Resource.Id.txtDCode);
                btnSubmit = orderView.FindViewById<ImageButton>(Resource.Id.btnSubmit1);
                txtStpPlant = orderView.FindViewById<EditText>(Resource.Id.txtStpPlant);
                txtSTP = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtSTP);
                txtDealerCode = orderView.FindViewById<EditText>(Resource.Id.txtDealerCode);
                payTermSpinner = orderView.FindViewById<Spinner>(Resource.Id.payTermSpinner);
                btnPlaceOrder = orderView.FindViewById(Resource.Id.btnPlaceOrder) as Button;
                btnClearCart = orderView.FindViewById(Resource.Id.btnClearCart) as Button;
                lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstpacksres);
                btnSearch = orderView.FindViewById<ImageButton>(Resource.Id.btnSearch);
                btnresync = orderView.FindViewById<ImageButton>(Resource.Id.btnresync);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Contains no await, so every click handler is attached before OnElementChanged reaches
        /// AddView.
        /// </summary>
        private async Task SetupEventHandlers()
        {
            btnPlaceOrder.Click += BtnPlaceOrder_Click;
            btnClearCart.Click += BtnClearCart_Click;
            btnSubmit.Click += BtnSubmit_Click;
            btnSearch.Click += BtnSearch_Click;
            btnresync.Click += Btnresync_Click;
        }

        /// <summary>
        /// Loads every cached STPData row into packs and closes any loading dialog.
        /// </summary>
        public void TxtsCode_Touch(object sender, TouchEventArgs args)
        {
            var list = (from x in db.Table<STPData>() select x).AsEnumerable();
            packs = list.ToList();
            DialogService.HideLoading();
        }
       
        /// <summary>
        /// Opens the STPDetails page modally on top of the current main page.
        /// </summary>
        private void TxtsCode_Click(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new STPDetails());
        }

        /// <summary>
        /// Flow: validate, parse and pad the code, fetch dealer attributes, and then, for project
        /// sales dealers only, fill the fields, payment terms, STP list and cart ID.
        /// </summary>
        public async void BtnSubmit_Click(object sender, EventArgs e)
        {
            if (!validate())
            {
                return;
            }
            DialogService.ShowLoading("Fetching Dealer...!!");
            int dcode;
            // Only codes that parse as a 32-bit int (up to 2147483647) pass; anything else falls
            // through to the "valid Dealer code" toast.
            bool isdcode = int.TryParse(txtDCode.Text, out dcode);

            if (isdcode)
            {
                if (txtDCode.Text.Length < 10)
                {
                    // Left-pads with zeros to ten characters, so "12345" becomes "0000012345". The
                    // length < 10 guard keeps longer codes out of the loop, because their length
                    // would never reach 10.
                    while (txtDCode.Text.Length != 10)
                    {
                        txtDCode.Text = "0" + txtDCode.Text;
                    }
                }
                // The padded code is what gets sent, and it stays visible in the field.
                var dealerAttributes = await Attribute_Service.fetchAttribsOnline(txtDCode.Text, "");
                if (dealerAttributes != null)
                {
                    // The dealer fields, payment terms, ship-to list and cart are filled only when
                    // DealerInfo.dealerType is "PROJECT_SALES". For any other type only the
                    // loading dialog opened above is hidden.
                    if (DealerInfo.dealerType == "PROJECT_SALES")
                    {
                        txtDealerCode.Text = dealerAttributes.dealerCode + " - " + dealerAttributes.dealerName;

                        DealerInfo.dealerCode = dealerAttributes.dealerCode;
                        DealerInfo.displayName = dealerAttributes.dealerName;
                        DealerInfo.plantCode = dealerAttributes.plantCode;
                        DealerInfo.territoryCode = dealerAttributes.territoryCode;

                        //populating the pay term spinner with terms
                        paymentTerms = db.Table<PaymentTerms>().ToList();
                        flag = true;
                        payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList<string>());
                        // The current position is stored straight away, so DealerInfo has a term
                        // index even if the user never touches the spinner.
                        DealerInfo.payTermSelected = payTermSpinner.SelectedItemPosition;
                        payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                        txtSTP.Text = "";
                        DialogService.HideLoading();
                        stpdata.Clear();
                        // Awaited so the STP cache and dropdown are ready before the cart ID is
                        // fetched.
                        await getSTPDetails();
                        // A cart ID is fetched only when none is stored; Clear resets it to empty
                        // so the next dealer gets one.
                        if (Values.PSOCart_ID == null || Values.PSOCart_ID.Equals(string.Empty))
                        {
                            string cartid = await getPSOCart();
                            Values.PSOCart_ID = cartid;
                        }

                    }
                    else
                    {
                        DialogService.HideLoading();
                    }
                }
                else
                {
                    DialogService.HideLoading();
                    DialogService.Toast("Unable to fetch Dealer Details", 1000);
                }
            }
            else
            {
                DialogService.HideLoading();
                DialogService.Toast("Please enter valid Dealer code", 1000);
            }
        }

        /// <summary>
        /// Looks up the typed STP text online. Status "204" and a missing shipToPartyData both show
        /// the service's message. A hit fills the field as "code-address" and stores code, name and
        /// warehouse plant in DealerInfo. The loading dialog is closed on every path, including
        /// exceptions.
        /// </summary>
        public async void BtnSearch_Click(object sender, EventArgs e)
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }
            DialogService.ShowLoading(Strings.STP_FETCHING_MSG);
            try {
                STPInfo stpinfo = await OCCServices.getSTP(txtSTP.Text);
                    
                if (stpinfo == null)
                {
                    DialogService.Toast("Cannot fetch STP now. Please try again later.", 2000);
                    DialogService.HideLoading();
                    return;
                }
                if (stpinfo.statusCode == "204")
                {
                    DialogService.Toast(stpinfo.statusMessage, 2000);
                }
                else if (stpinfo.shipToPartyData != null)
                {
                    txtSTP.Text = stpinfo.shipToPartyData.shipPartyCode + "-" + stpinfo.shipToPartyData.shipPartyAddress;
                    DealerInfo.stpCode = stpinfo.shipToPartyData.shipPartyCode;
                    DealerInfo.stpName = stpinfo.shipToPartyData.shipPartyName;
                    DealerInfo.stpPlant = stpinfo.shipToPartyData.warehouse;
                    txtStpPlant.Text = DealerInfo.stpPlant;
                }
                else
                {
                    DialogService.Toast(stpinfo.statusMessage, 2000);
                }
                DialogService.HideLoading();
            }
            catch (Exception ex)
            {
                DialogService.Toast("Cannot fetch STP now. Please try again later.", 2000);
                DialogService.HideLoading();
            }
        }
              
        /// <summary>
        /// Same lookup as the search button, but keyed on the stored DealerInfo.stpCode, so it
        /// refreshes the plant of the STP already chosen; the button is shown by TxtSTP_ItemClick
        /// and hidden by clear.
        /// </summary>
        public async void Btnresync_Click(object sender, EventArgs e)
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }

            DialogService.ShowLoading(Strings.STP_FETCHING_MSG);

            try
            {
                STPInfo stpinfo = await OCCServices.getSTP(DealerInfo.stpCode);

                if (stpinfo == null)
                {
                    DialogService.Toast("Cannot fetch STP now. Please try again later.", 2000);
                    DialogService.HideLoading();
                    return;
                }
                if (stpinfo.statusCode == "204")
                {
                    DialogService.Toast(stpinfo.statusMessage, 2000);
                }
                else if (stpinfo.shipToPartyData != null)
                {
                    txtSTP.Text = stpinfo.shipToPartyData.shipPartyCode + "-" + stpinfo.shipToPartyData.shipPartyAddress;
                    DealerInfo.stpCode = stpinfo.shipToPartyData.shipPartyCode;
                    DealerInfo.stpName = stpinfo.shipToPartyData.shipPartyName;
                    DealerInfo.stpPlant = stpinfo.shipToPartyData.warehouse;
                    txtStpPlant.Text = DealerInfo.stpPlant;
                }
                else
                {
                    DialogService.Toast(stpinfo.statusMessage, 2000);
                }
                DialogService.HideLoading();
            }
            catch (Exception ex)
            {
                DialogService.Toast("Cannot fetch STP now. Please try again later.", 2000);
                DialogService.HideLoading();
            }

        }

        /// <summary>
        /// Connectivity is checked before the dealer code, so offline users see only the
        /// no-internet toast.
        /// </summary>
        private bool validate()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return false;
            }
            if (txtDCode.Text == string.Empty || txtDCode.Text == null)
            {
                DialogService.WarnToast("Warning", "Please enter Dealer Code", 2000);
                return false;
            }
            return true;
        }       


        /// <summary>
        /// Fetches the dealer's ship-to list, copies each entry into stpdata and replaces the
        /// cached STPData table with it. Then it feeds the autocomplete and attaches its handlers.
        /// </summary>
        public async Task getSTPDetails()
        {
            DialogService.ShowLoading("Fetching STP Details");
            var stpdatamodel = await OCCServices.getAllSTPList(DealerInfo.dealerCode);
            DialogService.HideLoading();
            if (stpdatamodel != null)
            {
                foreach (var p in stpdatamodel)
                {
                    stpdata.Add(new STPData { code = p.code, createdDate = p.createdDate, name = p.name });
                }
                db.DeleteAll<STPData>();
                db.InsertAll(stpdata, true);
            }
            else
            {
                DialogService.HideLoading();
            }

            // Keeps the first entry per code, so codes A, B, A become A, B. The rows are each
            // entry's ToString text, which is also what TxtSTP_ItemClick compares against.
            var uniqueProducts = stpdata.GroupBy(p => p.code).Select(g => g.First());
            txtSTP.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleDropDownItem1Line, uniqueProducts.Select(p => p + "").ToList());
            txtSTP.ItemClick += TxtSTP_ItemClick;
            // A tap released over the right-hand compound drawable opens the dropdown. With
            // Right=1000 and a 60 px drawable, RawX must be at least 940. ElementAt(2) is the
            // right drawable in Android's left, top, right, bottom order.
            txtSTP.Touch += (object sender, TouchEventArgs args) => {
                var autotextView = (AutoCompleteTextView)sender;
                int MinDrawableWidthToComplete = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    MinDrawableWidthToComplete = autotextView.GetCompoundDrawables().ElementAt(2).Bounds.Width();
                    if (args.Event.RawX >= (txtSTP.Right - MinDrawableWidthToComplete))
                    {
                        txtSTP.ShowDropDown();
                        args.Handled = true;
                    }
                }
                // Handled ends false in every case, so the view's own touch handling still runs
                // after this handler.
                args.Handled = false;
            };
            // A length of 10 to 12 characters shows the search button for a direct online lookup,
            // for example "0000123456". Any other non-empty length runs autocomplete filtering and
            // hides the button.
            txtSTP.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                if (args.Text.Any())
                {
                    if(args.Text.Count() == 10 || args.Text.Count() == 11 || args.Text.Count() == 12)
                    {
                        btnSearch.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        txtSTP.PerformCompletion();
                        btnSearch.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    System.Console.WriteLine("");
                }
            };
        }

        /// <summary>
        /// Whenever the text is non-empty, filters and shows the suggestion list.
        /// </summary>
        public void TxtSTP_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var autotextView = (AutoCompleteTextView)sender;
            if (autotextView.Text.Any())
            {

                txtSTP.PerformCompletion();
                txtSTP.ShowDropDown();
            }
        }

        /// <summary>
        /// Finds the first stpdata entry whose ToString equals the clicked row text. This works
        /// because the adapter rows were built from the same ToString; an unmatched text would give
        /// null from FirstOrDefault.
        /// </summary>
        private async void TxtSTP_ItemClick(object sender, ItemClickEventArgs e)
        {
            View view = (View)e.View;
            TextView selectedText = (TextView)view;
          
           
           
            var code = stpdata.Where(p => p.ToString().Equals(selectedText.Text)).FirstOrDefault().code;
            var name = stpdata.Where(p => p.ToString().Equals(selectedText.Text)).FirstOrDefault().name;
            DealerInfo.stpCode = code;
            DealerInfo.stpName = name;
            btnresync.Visibility= ViewStates.Visible;
            flag = true;
            // Not awaited, so the handler returns while the contractor fetch runs, and that fetch
            // shows its own loading dialog.
            getContractorDetails();
          
        }

        /// <summary>
        /// Reuses the server's existing PSO cart, creates one if there is none, and returns "0" if
        /// creation also fails. Because "0" is not empty, BtnSubmit will not try again until Clear
        /// resets the ID.
        /// </summary>
        private async Task<string> getPSOCart()
        {
            var cartid = await OCCServices.getCartIDPSO();
            if (cartid == null)
            {
                var data = await OCCServices.createCartPSO();
                if (data == null)
                {
                    return "0";
                }
                return data.code;
            }
            return cartid;
        }
       
        /// <summary>
        /// Besides emptying the STP field, resets all dealer state and caches through Clear and
        /// hides the search and resync buttons.
        /// </summary>
        private void BtnClearCart_Click(object sender, EventArgs e)
        {
            txtSTP.Text = string.Empty;
            DealerInfo.stpCode = "";
            Clear();
            flag=false;
            btnSearch.Visibility= ViewStates.Gone;
            btnresync.Visibility= ViewStates.Gone;   
        }
       

        /// <summary>
        /// Filters cached STPs once at least 3 characters are typed. The typed text is not
        /// lowercased, so "ab1" matches code "AB123" through ToLower and "AB1" matches directly,
        /// but "Ab1" matches neither. With no matches and 6 or fewer characters it toasts and
        /// stops; with longer text an empty list is shown.
        /// </summary>
        public void TxtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text equal to the already chosen STP code is taken as a completed selection, so no
            // search runs.
            if (txtsCode.Text == DealerInfo.stpCode)
            {
                flag = true;
                return;
            }
            if (txtsCode.Text.Length >= 3)
            {
                var list = (from x in db.Table<STPData>() select x).AsEnumerable();
                packs = list.ToList();
                var matches = packs.Where(x => x.code.ToLower().StartsWith(txtsCode.Text) || x.code.StartsWith(txtsCode.Text)
                    || x.code.ToLower().Contains(txtsCode.Text) || x.code.Contains(txtsCode.Text)
                    || x.name.ToLower().StartsWith(txtsCode.Text) || x.name.StartsWith(txtsCode.Text));
                if (matches == null || matches.Count() == 0)
                {
                    if (txtsCode.Text.Length <= 6)
                    {
                        DialogService.Toast("Cannot fetch STP now. Please try again later.", 2000);
                        DialogService.HideLoading();
                        return;
                    }
                }
                DialogService.HideLoading();
                lstPacks.Adapter = new STPDetailsAdapter(matches.ToList());
                // The list sits in the scrolling form, so its height is set to the full content
                // height after every adapter change.
                GetListViewSize(lstPacks);
                flag = false;
            }
        }

        /// <summary>
        /// Reads code and name from the clicked row's own views, stores them, and then empties and
        /// shrinks the list so the suggestions disappear.
        /// </summary>
        public void LstPacks_ItemClickAsync(object sender, ItemClickEventArgs e)
        {
            var code = e.View.FindViewById<TextView>(Resource.Id.STPcode).Text;
            var name = e.View.FindViewById<TextView>(Resource.Id.STPName).Text;
            txtsCode.Text = code + "-" + name;
            DealerInfo.stpCode = code;
            DealerInfo.stpName = name;
            flag = true;
            getContractorDetails();
            packs = new List<STPData>();
            lstPacks.Adapter = new STPDetailsAdapter(packs);
            GetListViewSize(lstPacks);
        }

        /// <summary>
        /// Replaces the cached ContractorData table with a fresh online list; a null result leaves
        /// the old cache in place. It then shows DealerInfo.stpPlant in the plant field.
        /// </summary>
        public async Task getContractorDetails()
        {
            List<ContractorData> condata = new List<ContractorData>();
            DialogService.ShowLoading("Fetching Contractor Details");
            var Contractordatamodel = await OCCServices.getAllContractorList();
            DialogService.HideLoading();
            var ContractorData = new ContractorData();
            if (Contractordatamodel != null)
            {
                foreach (var p in Contractordatamodel)
                {
                    condata.Add(new ContractorData { code = p.code, name = p.name });
                }
                db.DeleteAll<ContractorData>();
                db.InsertAll(condata, true);
            }
            else
            {
                DialogService.HideLoading();
            }
            txtStpPlant.Text = DealerInfo.stpPlant;

        }
       
        /// <summary>
        /// Resets the input fields, the static dealer, STP and cart state, and the three cached
        /// tables. Both adapters are then rebuilt from the now-empty lists, so the spinner and
        /// dropdown show nothing.
        /// </summary>
        private void Clear()
        {
            txtDCode.Text = string.Empty;
            txtDealerCode.Text = string.Empty;
            txtStpPlant.Text = string.Empty;
            txtSTP.Text = string.Empty;
            DealerInfo.dealerCode = string.Empty;
            DealerInfo.displayName = string.Empty;
            DealerInfo.plantCode = string.Empty;
            DealerInfo.territoryCode = string.Empty;
            DealerInfo.stpCode = string.Empty;
            DealerInfo.stpName = string.Empty;
            DealerInfo.dealerType = string.Empty;
            DealerInfo.stpPlant = string.Empty;
            DealerInfo.dealerType = string.Empty;
            Values.PSOCart_ID = string.Empty;
            paymentTerms.Clear();
            db.DeleteAll<PaymentTerms>();
            db.DeleteAll<STPData>();
            db.DeleteAll<ContractorData>();
            stpdata.Clear();
            payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, paymentTerms.Select(p => p.paymentTermDesc).ToList<string>());
            var uniqueProducts = stpdata.GroupBy(p => p.code).Select(g => g.First());
            txtSTP.Adapter = new ArrayAdapter<string>(base.Context, Android.Resource.Layout.SimpleDropDownItem1Line, uniqueProducts.Select(p => p + "").ToList<string>());
        }

        /// <summary>
        /// Measure(0,0) uses UNSPECIFIED specs, so each row reports its natural height. For 3 rows
        /// of 120 px with a 2 px divider, the height becomes 360 + 2 x 2 = 364.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            var myListAdapter = myListView.Adapter;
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
            ViewGroup.LayoutParams params1 = myListView.LayoutParameters;
            params1.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = params1;

        }
        /// <summary>
        /// A chosen STP code is the only precondition checked before the ProjectSalesOrder page is
        /// opened modally.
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
