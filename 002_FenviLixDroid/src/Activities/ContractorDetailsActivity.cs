/*
 * Builds the native Android screen for a contractor-details page and places a project-sales order
 * from it. Contractors come from the local SQLite table, or from the server when that table is
 * empty, and are shown in an autocomplete box; the chosen contractor's code is stored in the
 * shared static DealerInfo. On submit the code checks the site name and a ten-character contact
 * number, asks the user to confirm, builds a PSOOrder from DealerInfo and Values, and sends it
 * through OCCServices. Order IDs from the reply feed an SMS call and a modal confirmation page,
 * while some failure paths reset DealerInfo and the local tables through ClearAll and pop modal
 * pages. OnElementChanged must run first, because it looks up the views that Init, the submit
 * handler and the touch logic use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using FenviLix.Activities;
using FenviLix.Droid;
using FenviLix.Droid.Values;
using FenviLix.Models;
using FenviLix.Models.DAO;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Renderers;
using FenviLix.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Droid.Activities
{

    [Activity(Label = "ContractorDetailsActivity")]
    public class ContractorDetailsActivity : PageRenderer
    {
        private EditText txtDealerName;
        private EditText txtSiteName;
        private EditText txtSiteContact;
        
        /// <summary>
        /// The adapter fills this box with ContractorData.ToString() strings, and
        /// TxtContractor_ItemClick maps a clicked string back to a contractor by the same text.
        /// </summary>
        private AutoCompleteTextView txtContractorName;

        private ImageButton btnSubmit;
        private Android.Views.View orderView;
        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private AndroidX.AppCompat.App.AppCompatActivity activity;
        /// <summary>
        /// Obtained once in the constructor and shared by Init, getContractorDetails and ClearAll;
        /// ClearAll fetches the global connection again before using it.
        /// </summary>
        SQLite.SQLiteConnection db;
        private ImageButton btnMenu;
        /// <summary>
        /// Holds the contractors loaded by Init; TxtContractor_ItemClick searches it, so it must be
        /// filled before a dropdown item can be picked.
        /// </summary>
        List<ContractorData> contractor;
        List<string> data;
        /// <summary>
        /// Code of the most recently picked contractor; it is copied into
        /// DealerInfo.contractorCode, and that copy is what the order reads.
        /// </summary>
        string contractorCode;
        List<Product> products;

        public ContractorDetailsActivity()
        {
            db = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection();
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            // The hosting Context must be an AppCompatActivity, because the inflater and the
            // support action bar below are reached through it.
            activity = Context as AndroidX.AppCompat.App.AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.ord_contractor_details, null);
          
             btnMenu = (ImageButton)orderView.FindViewById(Resource.Id.ibMenu);

            toolbar = (AndroidX.AppCompat.Widget.Toolbar)orderView.FindViewById(Resource.Id.toolbarOrdContractorDetails);            
            // The title is blanked so the toolbar shows only the back-arrow navigation icon and
            // whatever the layout itself contains.
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.Backarrow);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            
            // SetupUserInterface must run before SetupEventHandlersAsync, since the click handler
            // is attached to the btnSubmit field that SetupUserInterface looks up.
            SetupUserInterface();
            SetupEventHandlersAsync();

            AddView(orderView);
            
            // Init is started without being awaited, so this method returns while contractor data
            // may still be loading from the database or the server.
            Init();
        }
        private async Task Init()
        {
            contractor = new List<ContractorData>();
            var res = db.Table<ContractorData>();
            // An empty local table is the signal to fetch contractors from the server; otherwise
            // the cached rows are used and no network call is made.
            if (res.Count() <= 0)
            {
                await getContractorDetails();
                if (contractor != null)
                {
                    db.InsertAll(contractor);
                }                
                // Reloading from the table makes the list match what getContractorDetails stored,
                // including its replacement of the table contents.
                contractor = db.Table<ContractorData>().ToList();
            }
            else
            {
                contractor = res.ToList();
            }
            // With no contractors the box is disabled and a toast tells the user; the order can
            // still be submitted with an empty contractor code.
            if (contractor.Count() == 0)
            {
                txtContractorName.Enabled = false;
                DialogService.Toast("No contractor mapped to the STP", 2000);
            }
            else
            {
                txtContractorName.Enabled = true;
            }

            // Keeps one contractor per code, so two rows that both have code "C1" produce a single
            // dropdown entry, the first in the list.
            var result = contractor.GroupBy(p => p.code).Select(g => g.First()); ;
            
            txtContractorName.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleDropDownItem1Line, result.Select(p => p.ToString()).ToList());
            txtContractorName.ItemClick += TxtContractor_ItemClick;

            

            // On finger-up, the dropdown opens when the raw touch X falls inside the width of the
            // right-hand compound drawable (index 2), measured back from the box's right edge.
            txtContractorName.Touch += (sender, args) =>
            {
                if (args.Event.Action == MotionEventActions.Up)
                {                                                                          
                        if (args.Event.RawX >= (txtContractorName.Right - (txtContractorName.GetCompoundDrawables()[2].Bounds.Width())))
                        {
                            txtContractorName.ShowDropDown();
                            args.Handled = true;
                        }                                        
                }
                args.Handled = false;
            };

            // Clearing the box also clears the shared contractor code, so an emptied field sends
            // "" rather than an earlier pick.
            txtContractorName.TextChanged += (sender, args) =>
            {
                if(!args.Text.Any())
                {
                    DealerInfo.contractorCode = "";
                }
            };
        }

      

        /// <summary>
        /// Shows a loading dialog while awaiting the server's contractor list, then replaces the
        /// local table with copies that keep only code and name.
        /// </summary>
        public async Task getContractorDetails()
        {

            List<ContractorData> condata = new List<ContractorData>();
            DialogService.ShowLoading("Fetching Contractor Details");
            List<ContractorData> objDetails = await OCCServices.getAllContractorList();

            DialogService.HideLoading();

            ContractorData detail = new ContractorData();
            if (!(objDetails == null))
            {
                foreach (ContractorData p in objDetails)
                {
                    condata.Add(new ContractorData { code = p.code, name = p.name });
                }
                // The table is emptied first so that, after the insert, it holds exactly the
                // latest server list.
                db.DeleteAll<ContractorData>();
                // The second argument makes sqlite-net run the bulk insert inside one transaction.
                db.InsertAll(condata, true);
            }
                
            else
            {
                // A null server result leaves the local table as it was, and the loading dialog is
                // closed again.
                DialogService.HideLoading();
            }

        }

        /// <summary>
        /// Finds the first contractor whose ToString() equals the clicked row's text and takes its
        /// code; the match works because the adapter was built from the same ToString() values.
        /// </summary>
        private async void TxtContractor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Android.Views.View view = e.View;
            var selectedText = (TextView)view;
            var position = contractor.Where(p => p.ToString().Equals(selectedText.Text));
            contractorCode = position.FirstOrDefault().code;
            DealerInfo.contractorCode = contractorCode;
        }

        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {
                var pg = (ContractorDetail)Element;                
            }            
    
        }
        /// <summary>
        /// Measures the inflated view with exact specs equal to this renderer's size and lays it
        /// out at the origin; for example l=0 and r=1080 give a width of 1080.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }
        private void SetupUserInterface()
        {
            try
            {               
                // Besides looking up the views, this prefills the dealer name from
                // DealerInfo.displayName, so DealerInfo must be set before the page appears.
                txtDealerName = orderView.FindViewById<EditText>(Resource.Id.edtConDtlDiaplayName);
                txtContractorName = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtContractorName);
                txtSiteName = orderView.FindViewById<EditText>(Resource.Id.edtConDtlSiteName);
                txtSiteContact = orderView.FindViewById<EditText>(Resource.Id.edtConDtlSiteMobNumber);
                txtDealerName.Text = DealerInfo.displayName;
                btnSubmit = (ImageButton)orderView.FindViewById(Resource.Id.ibNext);
               

            }
            catch (Exception ex)
            {

            }
        }       
        
        /// <summary>
        /// The connectivity check comes first, so nothing is validated or sent while offline.
        /// </summary>
        public async void BtnSubmit_ClickAsync(object sender, EventArgs e)
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }
            // Site name and site contact must both be non-null and non-empty, or the "fill all the
            // details" toast is shown.
            if (!(txtSiteName.Text == null || txtSiteName.Text == "" || txtSiteContact.Text == null || txtSiteContact.Text == ""))
            {
                // Together with the next check this accepts exactly ten characters: "98765"
                // reaches the "less than" toast and an eleven-character entry reaches the "greater
                // than" toast. Length counts characters, not only digits.
                if (!(txtSiteContact.Text.Length > 10))
                {
                    if (!(txtSiteContact.Text.Length < 10))
                    {

                        // Answering "No" ends the handler with no order built and no state
                        // changed.
                        bool isDelete = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Do you want to place order?", "Yes", "No");
                        if (isDelete)
                        {
                            CancellationTokenSource cts = new CancellationTokenSource();
                            cts.CancelAfter(50000);

                            PSOOrder plordmodel = new PSOOrder();
                            plordmodel.dealerCode = DealerInfo.dealerCode;
                            plordmodel.cartId = Values.PSOCart_ID;
                            plordmodel.dealerPlantCode = DealerInfo.plantCode;
                            plordmodel.paymentTerm = DealerInfo.paymentTermCode;
                            plordmodel.ordertTypeUrgent = "false";
                            plordmodel.orderTypeIbb = "false";
                            plordmodel.orderTypeProjectsales = "true";
                            plordmodel.aspectId = "0001";
                            // A null or empty shared contractor code is sent as an empty string.
                            if (DealerInfo.contractorCode == null || DealerInfo.contractorCode == "")
                            {
                                plordmodel.contractorCode = "";
                            }
                            else
                            {
                                plordmodel.contractorCode = DealerInfo.contractorCode;
                            }
                            plordmodel.scpName = txtSiteName.Text;
                            plordmodel.scpNumber = txtSiteContact.Text;
                            plordmodel.pso = DealerInfo.psoCode;

                            DialogService.ShowLoading("Place Order...");



                            List<string> orderIDs = null;
                            string allOrders = null;

                            string errormsg = null;

                            try
                            {
                                var placeorder = await OCCServices.placeorder_PSO(plordmodel);

                                // A null reply shows a retry alert and keeps DealerInfo and the
                                // tables, so the user can submit again.
                                if (placeorder == null)
                                {
                                    DialogService.HideLoading();
                                    DialogService.Alert("Something went wrong while placing order, Please retry again!!", "Alert", "Ok");
                                }
                                else
                                {
                                    // The status code is kept both to choose the failure branch
                                    // and to pass on to the confirmation page.
                                    errormsg = placeorder.statusCode;

                                    // Each message is trimmed and split on spaces, and orderIDs is
                                    // reassigned on each pass, so only the last message's IDs
                                    // remain; ["A1 A2"] gives ["A1", "A2"].
                                    foreach (string t in placeorder.message)
                                    {
                                        orderIDs = t.Trim().Split(' ').ToList();
                                    }                                                                         

                                    if (orderIDs == null || orderIDs[0].Equals("") || orderIDs.Count == 0)
                                    {

                                        // No IDs and no status code: show a generic alert and keep
                                        // all state.
                                        if ((errormsg == null || errormsg == string.Empty))
                                        {
                                            DialogService.HideLoading();
                                            DialogService.Alert("Something went wrong while placing order, Please retry again!", "Alert", "Ok");
                                        }
                                        else if ((errormsg != null || errormsg != string.Empty))
                                        {
                                            DialogService.HideLoading();
                                            // No IDs but a status code: show it, reset shared
                                            // state and tables, then pop five modal pages to
                                            // unwind the order flow.
                                            string error = "Please try again!! \n" + errormsg;
                                            ClearAll();
                                            DialogService.Alert(error, "Alert", "OK");
                                            {
                                                try
                                                {
                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                    await App.Current.MainPage.Navigation.PopModalAsync();

                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                }
                                                catch (Exception ex)
                                                {
                                                    DialogService.HideLoading();
                                                }
                                            }
                                            
                                        }
                                    }
                                    else if (orderIDs.Count != 0 || orderIDs != null)
                                    {
                                        try
                                        {
                                            // Joins the IDs with commas and no trailing comma:
                                            // ["A1", "A2"] becomes "A1,A2".
                                            for (int i = 0; i < orderIDs.Count(); i++)
                                            {
                                                if (i == orderIDs.Count() - 1)
                                                {
                                                    allOrders = allOrders + orderIDs[i];
                                                }
                                                else
                                                {
                                                    allOrders = allOrders + orderIDs[i] + ",";
                                                }
                                            }

                                            // The name sent with the SMS is the part of stpName
                                            // before its first "-": "North - 12" gives "North "
                                            // and the trim below makes it "North". With no dash,
                                            // IndexOf returns -1, Substring throws, and the empty
                                            // catch skips the SMS while the order flow continues.
                                            string psoName = DealerInfo.stpName.Substring(0, DealerInfo.stpName.IndexOf("-"));

                                            var smsresult = await OCCServices.sendSMS(allOrders, DealerInfo.dealerCode, DealerInfo.stpCode, DealerInfo.psoCode, psoName.Trim());
                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                        string arrivingDays = "";
                                        try
                                        {
                                            // The confirmation page receives today's UTC date as a
                                            // short date string.
                                            arrivingDays = DateTime.UtcNow.ToShortDateString();
                                        }
                                        catch (Exception status)
                                        {
                                            arrivingDays = "";
                                        }

                                        if (errormsg != null || errormsg != string.Empty)
                                        {
                                            // The loading dialog is hidden only after the
                                            // confirmation page has been pushed.
                                            await App.Current.MainPage.Navigation.PushModalAsync(new PSOOrderConfirmationPage(orderIDs, DealerInfo.paymentTermCode, DealerInfo.dealerCode, errormsg, DealerInfo.displayName, DealerInfo.stpName, arrivingDays));
                                            DialogService.HideLoading();
                                        }
                                        else
                                        {
                                            await App.Current.MainPage.Navigation.PushModalAsync(new PSOOrderConfirmationPage(orderIDs, DealerInfo.paymentTermCode, DealerInfo.dealerCode, "", DealerInfo.displayName, DealerInfo.stpName, arrivingDays));
                                            DialogService.HideLoading();
                                        }
                                    }
                                }
                            }
                            catch (Exception es)
                            {
                                DialogService.HideLoading();
                                DialogService.Alert("Something went wrong while placing order, Please retry again!", "Alert", "Ok");
                                ClearAll();

                                try
                                {
                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                }
                                catch (Exception ern1)
                                {

                                }
                            }
                        }
                    }
                    else
                    {
                        DialogService.Toast("Mobile Number cannot be less than 10 digits", 2000);
                    }
                }
                else
                {
                    DialogService.Toast("Mobile Number cannot be greater than 10 digits", 2000);
                }
            }
            else
            {
                DialogService.Toast("Please fill all the details", 2000);
            }
        }

        /// <summary>
        /// Contains no await, so it runs synchronously; it needs btnSubmit, which
        /// SetupUserInterface assigns.
        /// </summary>
        public async void SetupEventHandlersAsync()
        {
            btnSubmit.Click += BtnSubmit_ClickAsync;
        }

        /// <summary>
        /// Blanks the dealer, contractor, plant, territory, payment, STP and order-type fields of
        /// DealerInfo and the PSO cart ID; psoCode is left as it is.
        /// </summary>
        public void ClearAll()
        {

            db = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection();

            DealerInfo.dealerCode = "";

            DealerInfo.displayName = "";
            DealerInfo.contractorCode = "";
            DealerInfo.plantCode = "";
            DealerInfo.territoryCode = "";
            DealerInfo.paymentTermCode = "";
            DealerInfo.stpCode = "";
            DealerInfo.stpName = "";
            DealerInfo.stpPlant = "";
            Values.PSOCart_ID = "";

            DealerInfo.OrderType = "";


            // Emptying ContractorData means the next Init finds an empty table and fetches
            // contractors from the server again.
            db.DeleteAll<STPData>();
            db.DeleteAll<ContractorData>();
            db.DeleteAll<PaymentTerms>();


        }
    }
}
