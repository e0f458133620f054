/*
 * Renders a Xamarin.Forms page as a native Android form that collects site details for a project
 * sales order and submits it. OnElementChanged inflates the layout, looks up the widgets, wires
 * the submit handler and adds the view. It then starts Init, which loads contractors from the
 * dealer's SQLite database into the contractor autocomplete, first fetching them from the server
 * through getContractorDetails when the table is empty. Picking a contractor stores its code in
 * the shared DealerInfo state. The submit handler combines that state with the site fields to
 * build a PSOOrder and place it, then either opens the confirmation page or resets the shared
 * state and closes modal pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.App;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using SQLite;
using Application = Xamarin.Forms.Application;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ImageButton = Android.Widget.ImageButton;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Plugin.CurrentActivity;
using Acr.UserDialogs;

namespace FenviLix.Droid.Activities
{
    [Activity(Label = "ContractorDetailsActivity")]
    public class ContractorDetailsActivity : PageRenderer
    {
        //STP Details Elements
        Android.Widget.EditText txtDealerName;
        Android.Widget.EditText txtSiteName;
        Android.Widget.EditText txtSiteContact;
        Android.Widget.AutoCompleteTextView txtContractorName;
        Android.Widget.Button btnSubmit;

        View orderView;
        Toolbar toolbar;
        AppCompatActivity activity;

        SQLiteConnection db;
        SQLiteConnection dealerDB;
        ImageButton btnMenu;

        /// <summary>
        /// Rows offered in the autocomplete; TxtContractor_ItemClick resolves a tapped entry by
        /// searching this list, so Init must have filled it before a selection can be matched.
        /// </summary>
        List<ContractorData> contractor;
        /// <summary>
        /// Code of the last picked contractor; it is also copied into DealerInfo.contractorCode,
        /// which is the value the submit handler actually reads.
        /// </summary>
        string contractorCode;
        List<Product> products;

        /// <summary>
        /// Opens two connections: one to the shared "dealerapp" database and one named after
        /// DealerInfo.dealerCode, so the dealer code must already be set when this renderer is
        /// constructed, because the dealer database is chosen from whatever value it holds at that
        /// moment.
        /// </summary>
        public ContractorDetailsActivity()
        {
            db = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection("dealerapp");
            dealerDB = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection(DealerInfo.dealerCode);
        }
        
        /// <summary>
        /// Order matters here: SetupUserInterface must assign the widgets before
        /// SetupEventHandlersAsync subscribes to btnSubmit and before Init uses txtContractorName.
        /// Init is started without being awaited, so the view is added and shown while the
        /// contractors may still be loading.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {


            // The cast uses as, so a host context that is not an AppCompatActivity leaves activity
            // null and the inflate call on the next line throws.
            activity = Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.ContractorDetailsPage, null, false);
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
            SetupEventHandlersAsync();
            AddView(orderView);
            Init();
        }

        private async Task Init()
        {
            contractor = new List<ContractorData>();
            var contractordb = dealerDB.Table<ContractorData>();

            // When the table is empty the server call repopulates it, and the local contractor
            // list is then read back from the table.
            if (contractordb.Count() <= 0)
            {
                await getContractorDetails();
                contractor = dealerDB.Table<ContractorData>().ToList();
            }
            else
            {
                contractor = contractordb.ToList();
            }

            // When neither the table nor the server produced any rows, the contractor field is
            // disabled and a toast explains why, so no selection can be attempted on an empty
            // list.
            if (contractor.Count() == 0)
            {
                txtContractorName.Enabled = false;
                DialogService.Toast("No contractor mapped to the STP", 2000);
            }
            else
            {
                txtContractorName.Enabled = true;
            }

            // Keeps only the first row for each code, so two rows both coded C1 become one entry;
            // entries show each row's ToString text, which is the same text that
            // TxtContractor_ItemClick compares against.
            var contractorfilter = contractor.GroupBy(p => p.code)
                .Select(g => g.First());

            txtContractorName.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, contractorfilter.Select(p => p.ToString()).ToList());
            txtContractorName.ItemClick += TxtContractor_ItemClick;
            // On finger lift, a touch whose raw x lies within the right compound drawable's width
            // of the field's right edge opens the dropdown; for example, with Right = 700 and a
            // 48-pixel icon, any RawX of 652 or more qualifies. Index 2 of GetCompoundDrawables is
            // the right-hand drawable.
            txtContractorName.Touch += (sender, args) =>
            {
                int DRAWABLE_RIGHT = 10;

                if (args.Event.Action == MotionEventActions.Up)
                {
                    DRAWABLE_RIGHT = txtContractorName.GetCompoundDrawables()[2].Bounds.Width();
                    if (args.Event.RawX >= txtContractorName.Right - DRAWABLE_RIGHT)
                    {
                        txtContractorName.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };
            txtContractorName.TextChanged += (sender, args) =>
            {
                var text = args.Text.Any();
            };
        }

        /// <summary>
        /// Fetches every contractor from the server behind a loading dialog. On success the
        /// ContractorData table in the dealer database is replaced wholesale: all rows are deleted,
        /// then the code and name pairs are inserted in one transaction. A null result leaves the
        /// table unchanged, so Init then finds it empty and disables the field.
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
        }



        /// <summary>
        /// Maps the tapped row back to a contractor by comparing its displayed text with each
        /// contractor's ToString; when several share that text, the first one wins. The chosen code
        /// goes into DealerInfo so the order built on submit carries it.
        /// </summary>
        async void TxtContractor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            View listitem = e.View;
            TextView selectedText = (TextView)listitem;

            var result = from p in contractor
                         where p.ToString().Equals(selectedText.Text)
                         select p;

            contractorCode = result.FirstOrDefault().code;
            DealerInfo.contractorCode = contractorCode;

        }
        protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Renderer")
            {
                // The cast throws unless the element is a ContractorDetail page.
                var pageRenderer = (ContractorDetail)Element;



            }

        }

        private List<string> data;
        /// <summary>
        /// On every layout pass the inflated native view is measured with Exactly specs and placed
        /// at the origin, filling the renderer; bounds l=0, t=80, r=1080, b=1920 give a 1080 by
        /// 1840 child.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = View.MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = View.MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        } //Setting the page Layout

        /// <summary>
        /// Any exception from the lookups is swallowed, which leaves the remaining fields null for
        /// the handlers that use them later.
        /// </summary>
        void SetupUserInterface()// Setting up various elements in the Page Layout
        {
            try
            {
                txtDealerName = orderView.FindViewById<EditText>(Resource.Id.txtDealerName);

                txtContractorName = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtContractorName);
                txtSiteName = orderView.FindViewById<EditText>(Resource.Id.txtSiteName);
                txtSiteContact = orderView.FindViewById<EditText>(Resource.Id.txtSiteContact);

                txtDealerName.Text = DealerInfo.displayName;
                btnSubmit = orderView.FindViewById<Button>(Resource.Id.btnSubmit);
            }
            catch (Exception)
            {
            }
        } 
        /// <summary>
        /// Checks run in this order: connectivity, a non-empty site name and contact, then a
        /// contact length of exactly 10. Only the length is tested, so any ten characters pass.
        /// Only after all checks pass does the user confirm before anything is sent.
        /// </summary>
        public async void BtnSubmit_ClickAsync(object sender, EventArgs e)
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }

            else if (txtSiteName.Text == null || txtSiteName.Text == string.Empty || txtSiteContact.Text == null || txtSiteContact.Text == string.Empty)
            {
                DialogService.Toast("Please fill all the details", 2000);
                return;
            }

            else if (txtSiteContact.Text.Length > 10)
            {
                DialogService.Toast("Mobile Number cannot be greater than 10 digits", 2000);
            }

            else if (txtSiteContact.Text.Length < 10)
            {
                DialogService.Toast("Mobile Number cannot be less than 10 digits", 2000);
            }
            else
            {
                var confirmResult = await Application.Current.MainPage.DisplayAlert("Alert", "Do you want to place order?", "Yes", "No");

                if (confirmResult)
                {
                    new CancellationTokenSource().CancelAfter(50000);
                    PSOOrder order = new PSOOrder();

                    order.dealerCode = DealerInfo.dealerCode;
                    order.cartId = Values.PSOCart_ID;
                    order.dealerPlantCode = DealerInfo.plantCode;
                    order.paymentTerm = DealerInfo.paymentTermCode;
                    // Order flags are sent as the strings "false" and "true"; this page always
                    // marks the order as project sales and never as urgent.
                    order.ordertTypeUrgent = "false";
                    order.orderTypeIbb = "false";
                    order.orderTypeProjectsales = "true";
                    order.aspectId = "0001";
                    // An unset contractor is sent as an empty string rather than null.
                    if(DealerInfo.contractorCode == null || DealerInfo.contractorCode == string.Empty)
                    {
                        order.contractorCode = "";
                    }
                    else
                    {
                        order.contractorCode = DealerInfo.contractorCode;
                    }
                    order.scpName = txtSiteName.Text;
                    order.scpNumber = txtSiteContact.Text;
                    order.pso = "";

                    DialogService.ShowLoading("Place Order...");

                    List<string> orderIDs = null;
                    string statusCode = null;

                    try
                    {
                        OrderModelPSO orderResult = await OCCServices.placeorder_PSO(order);
                        statusCode = orderResult.statusCode;

                        // Each message is trimmed and split on spaces, and every pass overwrites
                        // the list, so only the last message's pieces survive; a final message of
                        // "Order 123" yields the two IDs "Order" and "123".
                        foreach (string s in orderResult.message)
                        {
                            orderIDs = s.Trim().Split(' ').ToList();
                        }

                        // An empty ID list is treated as failure. Without a status code, only a
                        // retry alert is shown. With a code, the shared selection and cart id are
                        // reset, the STP, contractor and payment-term tables in the app database
                        // are cleared, and five modal pages are popped.
                        if (orderIDs == null || orderIDs[0].Equals("") || orderIDs.Count == 0)
                        {
                            if (statusCode == null || statusCode == string.Empty)
                            {
                                DialogService.HideLoading();
                                DialogService.Alert("Something went wrong while placing order, Please retry again!", "Alert", "Ok");
                                return;
                            }
                            else if (statusCode != null || statusCode != string.Empty)
                            {
                                DialogService.HideLoading();
                                db = DependencyService.Get<ISQLite>(DependencyFetchTarget.GlobalInstance).GetConnection("dealerapp");
                                DealerInfo.contractorCode = "";
                                DealerInfo.stpCode = "";
                                DealerInfo.stpName = "";
                                DealerInfo.stpPlant = "";
                                Values.PSOCart_ID = "";
                                DealerInfo.OrderType = "";

                                db.DeleteAll<STPData>();

                                db.DeleteAll<ContractorData>();

                                db.DeleteAll<PaymentTerms>();
                                DialogService.Alert("Please try again!! \n" + statusCode, "Alert", "OK");

                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                return;
                            }
                        }
                        else if (orderIDs.Count > 0)
                        {
                            // Both branches push the confirmation page with the IDs, payment term
                            // and dealer code; the loader is hidden only after the push completes.
                            if (statusCode != null || statusCode != string.Empty)
                            {
                                await Application.Current.MainPage.Navigation.PushModalAsync(new PSOOrderConfirmationPage( orderIDs, DealerInfo.paymentTermCode, DealerInfo.dealerCode, statusCode), true);
                                DialogService.HideLoading();
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushModalAsync(new PSOOrderConfirmationPage( orderIDs, DealerInfo.paymentTermCode, DealerInfo.dealerCode, ""), true);
                                DialogService.HideLoading();
                            }
                        }


                    }

                    catch (Exception ex)
                    {
                        // Any exception from the service call or from handling its result,
                        // including a null result, lands here: the loader is hidden and the
                        // generic retry alert is shown.
                        DialogService.HideLoading();
                        DialogService.Alert("Something went wrong while placing order, Please retry again!", "Alert", "Ok");
                    }
                }

            }

        }

        /// <summary>
        /// Runs synchronously despite async; it only subscribes the submit handler and needs
        /// btnSubmit already assigned by SetupUserInterface.
        /// </summary>
        public async void SetupEventHandlersAsync()
        {
            btnSubmit.Click += BtnSubmit_ClickAsync;
        }
    }


}
