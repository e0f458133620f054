/*
 * Shows a Xamarin.Forms page as a native Android order-tracking screen. It inflates a layout with
 * a search-mode spinner, an STP autocomplete box and two date fields with calendar pickers. On
 * submit it checks the inputs, asks OCCServices for a matching order list and shows the result in
 * a list view. OnElementChanged builds the view, binds widgets and handlers, then starts Init,
 * which fills the autocomplete from the dealer's SQLite table. The spinner's choice is kept in
 * term, and the submit handler branches on it; the fromValue and toValue flags tell the shared
 * OnDateSet callback which date field to fill.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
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
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid.Adapters;
using Plugin.CurrentActivity;
using Android.Content.Res;
using Android.Util;
using static Android.Widget.AdapterView;
using SQLite;
using Exception = System.Exception;

#endregion

namespace FenviLix.Droid.Activities
{
    [Activity (Label = "TrackOrderActivity")]
    public class TrackOrderActivity : PageRenderer, DatePickerDialog.IOnDateSetListener
    {
        View orderView;
        Android.Support.V7.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        ImageButton btnMenu, btnSubmit, btnFromCalender, btnToCalender;
        ListView lstOrder;
        EditText txtToDate;
        EditText txtFromDate,txtOrderNo;
        /// <summary>
        /// Picker target flags. A calendar button sets its own flag to 1 and clears the other, and
        /// OnDateSet sets the flag back to 0 after writing the date.
        /// </summary>
        int fromValue = 0, toValue = 0;
        /// <summary>
        /// Range sent to getOrderList, rebuilt on every submit from the dd/MM/yyyy fields as
        /// yyyyMMdd strings (year, month, day, with no separators).
        /// </summary>
        string FromDate, ToDate;
        ScrollView lytScroll;

        Android.Widget.Spinner payTermSpinner;
        /// <summary>
        /// Spinner labels. A spinner position indexes into this list, and the labels themselves are
        /// the values compared against term.
        /// </summary>
        List<string> searchby;
        AutoCompleteTextView txtSTP;

        LinearLayout stpLayout, orderLayout;

        /// <summary>
        /// Opened in the constructor with DealerInfo.dealerCode, so that static value must already
        /// be set when this renderer is created.
        /// </summary>
        SQLiteConnection dealerDB;
        /// <summary>
        /// STP records behind the autocomplete. TxtSTP_ItemClick also uses it to map the chosen
        /// text back to a record.
        /// </summary>
        List<STPData> stpdata;
        public TrackOrderActivity()
        {
            dealerDB = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
        }

        /// <summary>
        /// Last fetched orders. When nothing is found it is replaced by an empty list, so the
        /// adapter is never built from null.
        /// </summary>
        List<AppsOrderList> track= new List<AppsOrderList>();
        /// <summary>
        /// Stays empty until the spinner reports a selection. Submitting while it is empty falls
        /// through to the "select a valid input" toast.
        /// </summary>
        string term = string.Empty;

        /// <summary>
        /// Builds the native view. SetupUserInterface must run before SetupEventHandlers and Init,
        /// because both use widgets it looks up (btnSubmit and txtSTP). Init is not awaited, so its
        /// work finishes after the view has been added.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            // Cast to AppCompatActivity because SetSupportActionBar and SupportActionBar exist
            // only on that type.
            activity = this.Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.track_order_order, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.menu_home_track);

            toolbar = (Android.Support.V7.Widget.Toolbar)orderView.FindViewById(Resource.Id.toolbar_track);
            // With an empty title, the toolbar shows only the logo set as its navigation icon.
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.logo);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            SetupUserInterface();
            SetupEventHandlers();

            // Attaches the inflated tree to the renderer; OnLayout then sizes it to the renderer's
            // bounds.
            AddView(orderView);

            Init();
        }

        private async Task Init()
        {
            stpdata = new List<STPData>();

            // Reads the whole STPData table. When it has rows they replace the empty list created
            // above.
            var result = dealerDB.Table<STPData>();
            if (result.Count() > 0)
            {
                stpdata = result.ToList();
            }
            else
            {
                if (stpdata != null)
                {
                    dealerDB.InsertAll(stpdata, true);
                }
            }

            // Keeps the first record for each code, so a code stored several times appears once in
            // the dropdown.
            var allstps = stpdata.GroupBy(p => p.code).Select(g => g.First());

            // Entries are STPData.ToString() values. TxtSTP_ItemClick compares the clicked text
            // with the same ToString to find the record.
            txtSTP.Adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleListItem1, allstps.Select(p => p.ToString()).ToList());
            txtSTP.ItemClick += TxtSTP_ItemClick;

            // On finger-up, a touch at or right of the view's right edge minus the width of the
            // right compound drawable opens the dropdown. GetCompoundDrawables returns left, top,
            // right, bottom, so index 2 is the right icon. Example: Right 1000 and icon width 48
            // means RawX of 952 or more.
            txtSTP.Touch += (sender, args) =>
            {
                int DRAWABLE_RIGHT = 10;
                if (args.Event.Action == MotionEventActions.Up)
                {
                    DRAWABLE_RIGHT = txtSTP.GetCompoundDrawables().ElementAt(2).Bounds.Width();
                    if (args.Event.RawX >= (txtSTP.Right - DRAWABLE_RIGHT))
                    {
                        txtSTP.ShowDropDown();
                        args.Handled = true;
                    }
                }
                args.Handled = false;
            };

            txtSTP.TextChanged += (sender, args) =>
            {
                var charSequence = args.Text;
                var tt = charSequence.Any();
            };
            

        }

        /// <summary>
        /// Stores the chosen record's code and name in static DealerInfo, which the STP Code branch
        /// of the submit handler reads. If several records share the same text, FirstOrDefault
        /// takes the first.
        /// </summary>
        private async void TxtSTP_ItemClick(object sender, ItemClickEventArgs e)
        {
            var ss = e.View;
            TextView selectedText = (TextView)ss;
            var stp = stpdata.Where(p => p.ToString().Equals(selectedText.Text));
            DealerInfo.stpCode = stp.FirstOrDefault().code;
            DealerInfo.stpName = stp.FirstOrDefault().name;
            
        }

        /// <summary>
        /// Measures the inflated view to exactly the renderer's width and height and places it at
        /// 0,0, so it fills the page area given to the renderer.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            int msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            int msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        /// <summary>
        /// When the "Renderer" property changes, fills the spinner with the three search modes and
        /// subscribes to its selection event.
        /// </summary>
        protected async override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {
                TrackOrder dat = (TrackOrder)this.Element;
                searchby = new List<string>() {"Order Number", "STP Code", "Date"};

                if (searchby.Count() > 0)
                {
                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, searchby);
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }

            }
        }

        /// <summary>
        /// Maps the spinner position back to its label. The order-number row is visible only in
        /// Order Number mode and the STP row only in STP Code mode; Date mode hides both. The date
        /// fields stay visible because every mode sends a date range.
        /// </summary>
        private void PayTermSpinner_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            term = searchby[e.Position];

            if (term == "Order Number")
            {
                orderLayout.Visibility = ViewStates.Visible;
                stpLayout.Visibility = ViewStates.Gone;
            }
            else if (term == "STP Code")
            {
                orderLayout.Visibility = ViewStates.Gone;
                stpLayout.Visibility = ViewStates.Visible;
            }
            else if (term == "Date")
            {
                orderLayout.Visibility = ViewStates.Gone;
                stpLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Looks up each widget by id in the inflated view, sets default dates and hooks the
        /// calendar buttons. Any exception here is caught and nothing further is done.
        /// </summary>
        void SetupUserInterface()
        {
            try
            {
                btnSubmit = orderView.FindViewById<ImageButton>(Resource.Id.btnSubmit);

                txtOrderNo = orderView.FindViewById<EditText>(Resource.Id.txtOrderNo);
                txtFromDate = orderView.FindViewById<EditText>(Resource.Id.txtFromDate);
                txtToDate = orderView.FindViewById<EditText>(Resource.Id.txtToDate);
            btnFromCalender = orderView.FindViewById<ImageButton>(Resource.Id.btnFromCalender);
                btnToCalender = orderView.FindViewById<ImageButton>(Resource.Id.btnToCalender);

                lstOrder = orderView.FindViewById<ListView>(Resource.Id.lstOrder);
                lytScroll = orderView.FindViewById<ScrollView>(Resource.Id.trackOrderScroll);

                payTermSpinner = orderView.FindViewById<Spinner>(Resource.Id.payTermOrder);
                txtSTP = orderView.FindViewById<AutoCompleteTextView>(Resource.Id.txtSTP);
                stpLayout = orderView.FindViewById<LinearLayout>(Resource.Id.stpLayout);
                orderLayout = orderView.FindViewById<LinearLayout>(Resource.Id.orderLayout);

                // Defaults: To is today and From is seven days earlier, which is exactly the
                // widest span validate accepts. Invariant dd/MM/yyyy keeps the text parseable by
                // the later ParseExact calls whatever the device culture.
                CultureInfo provider = CultureInfo.InvariantCulture;
                DateTime selected = DateTime.Now;
                DateTime date = DateTime.Now.AddDays(-7);
                txtToDate.Text = selected.ToString("dd/MM/yyyy",provider);
                txtFromDate.Text = date.ToString("dd/MM/yyyy", provider);


                // Each calendar button sets only its own flag, so OnDateSet writes into the
                // matching field.
                btnFromCalender.Click += delegate
                {
                    fromValue = 1;
                    toValue = 0;
                    OnClickFromDate();
                };

                btnToCalender.Click += delegate
                {
                    toValue = 1;
                    fromValue = 0;
                    OnClickToDate();
                };

            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Converts dp to pixels using the current activity's display density and rounds to the
        /// nearest pixel; for example, 16 dp at density 1.5 gives 24 px.
        /// </summary>
        public static int dpToPx(int dp)
        {
            float density = CrossCurrentActivity.Current.Activity.ApplicationContext.Resources.DisplayMetrics.Density;
            return (int)System.Math.Round(dp * density);
        }

        /// <summary>
        /// Opens a date picker seeded with the From field's date. If the text does not parse, the
        /// exception is caught and no dialog appears.
        /// </summary>
        void OnClickFromDate()
        {
            try
            {
                DateTime selected = new DateTime(Convert.ToInt32(txtFromDate.Text.Split('/')[2]),
                Convert.ToInt32(txtFromDate.Text.Split('/')[1]),
                Convert.ToInt32(txtFromDate.Text.Split('/')[0]));

                CultureInfo provider = CultureInfo.InvariantCulture;
                DateTime selectedFromDate = DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider);
               
                // Passing this as the listener routes the result to OnDateSet. Month is lowered by
                // one because DatePickerDialog months run 0 to 11.
                new DatePickerDialog(base.Context, this, selectedFromDate.Year, selectedFromDate.Month - 1, selectedFromDate.Day).Show();
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Same as OnClickFromDate but seeded from the To field.
        /// </summary>
        void OnClickToDate()
        {
            try
            {
                DateTime selected = new DateTime(Convert.ToInt32(txtToDate.Text.Split('/')[2]),
                Convert.ToInt32(txtToDate.Text.Split('/')[1]),
                Convert.ToInt32(txtToDate.Text.Split('/')[0]));

                CultureInfo provider = CultureInfo.InvariantCulture;
                DateTime selectedToDate = DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider);
                new DatePickerDialog(base.Context, this, selectedToDate.Year, selectedToDate.Month - 1, selectedToDate.Day).Show();
            }
            catch (Exception e)
            {

            }         

        }

        /// <summary>
        /// Receives the picked date with a zero-based month, shifts the month to one-based, builds
        /// an unpadded y/M/d string, parses it and writes it back as dd/MM/yyyy. Example: month 2
        /// and day 5 from the picker become "year/3/5", shown as "05/03/year".
        /// </summary>
        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            if (fromValue == 1)
            {
                CultureInfo provider = CultureInfo.InvariantCulture;
                month = month + 1;

                string dateToParse = year.ToString() + "/" + month + "/" + dayOfMonth.ToString();

                var datetoText = DateTime.ParseExact(dateToParse, "yyyy/M/d",
                                    System.Globalization.CultureInfo.InvariantCulture);

                // FindViewById on the renderer reaches the EditText because orderView was added as
                // its child.
                TextView txtDate = FindViewById<EditText>(Resource.Id.txtFromDate);
                txtDate.Text = datetoText.ToString("dd/MM/yyyy", provider);
                fromValue = 0;
            }


            if (toValue == 1)
            {
                CultureInfo provider = CultureInfo.InvariantCulture;
                // Same zero-based month shift as the from branch. Each calendar button clears the
                // other's flag, so only one branch runs.
                month = month + 1;

                string dateToParse = year.ToString() + "/" + month + "/" + dayOfMonth.ToString();

                var datetoText = DateTime.ParseExact(dateToParse, "yyyy/M/d",
                                    System.Globalization.CultureInfo.InvariantCulture);

                TextView txtDate = FindViewById<EditText>(Resource.Id.txtToDate);
                txtDate.Text = datetoText.ToString("dd/MM/yyyy", provider);
                toValue = 0;
            }

        }

        /// <summary>
        /// Only subscribes the submit button. Nothing inside is awaited, so the task completes
        /// before the call returns.
        /// </summary>
        async Task SetupEventHandlers()
        {
            btnSubmit.Click += BtnSubmit_Click;
          
        }

        /// <summary>
        /// Runs validate first, then branches on term. Each mode sends getOrderList a different key
        /// and mode number: order number with 1, STP code with 2, dealer code with 3. Every exit
        /// after ShowLoading calls HideLoading, including the catch blocks.
        /// </summary>
        public async void BtnSubmit_Click(object sender, EventArgs e)
        {
            if (!validate())
            {
                return;
            }

            if (term == "Order Number")
            {
                try
                {
                    // Order Number mode needs text in the order field; the warning returns before
                    // any loading indicator is shown.
                    if (txtOrderNo.Text == string.Empty || txtOrderNo.Text == null)
                    {
                        DialogService.WarnToast("Warning", "Please enter order number", 2000);
                        return;
                    }

                    DialogService.ShowLoading("Fetching Details!");
                    CultureInfo provider = CultureInfo.InvariantCulture;
                    
                    // Converts the validated dd/MM/yyyy fields to the yyyyMMdd form passed to the
                    // service.
                    ToDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider));
                    FromDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider));
                    track = await OCCServices.getOrderList(txtOrderNo.Text, FromDate, ToDate, 1);

                    // An empty or null result still gets a new, empty adapter, which clears rows
                    // left from an earlier search.
                    if (track == null || track.Count == 0)
                    {
                        track = new List<AppsOrderList>();

                        DialogService.Toast("No records found.", 2000);

                        DialogService.HideLoading();

                        var adapter = new TrackOrderAdapter(track);

                        lstOrder.Adapter = adapter;

                        GetListViewSize(lstOrder);

                        return;
                    }

                    // Results are shown only if the first record's customerCode matches the
                    // logged-in dealer; otherwise they are handled like an empty result. Only the
                    // first record is compared.
                    if (track[0].customerCode != DealerInfo.dealerCode)
                    {
                        track = new List<AppsOrderList>();

                        DialogService.Toast("No records found.", 2000);

                        DialogService.HideLoading();

                        var adapter = new TrackOrderAdapter(track);

                        lstOrder.Adapter = adapter;

                        GetListViewSize(lstOrder);

                        return;
                    }

                    var adapter1 = new TrackOrderAdapter(track);

                    lstOrder.Adapter = adapter1;

                    GetListViewSize(lstOrder);

                    DialogService.HideLoading();
                }
                catch (Exception ex)
                {
                    DialogService.HideLoading();
                }
            }
            else if (term == "STP Code")
            {
                try
                {
                    // The STP code comes from the last dropdown pick stored in DealerInfo. Typing
                    // in the box without picking does not set it.
                    if (DealerInfo.stpCode == string.Empty || DealerInfo.stpCode == null)
                    {
                        DialogService.WarnToast("Warning", "Please enter valid STP Code", 2000);
                        return;
                    }

                    DialogService.ShowLoading("Fetching Details!");
                    CultureInfo provider = CultureInfo.InvariantCulture;

                    ToDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider));
                    FromDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider));
                    track = await OCCServices.getOrderList(DealerInfo.stpCode, FromDate, ToDate, 2);

                    if (track == null || track.Count == 0)
                    {
                        track = new List<AppsOrderList>();

                        DialogService.Toast("No records found.", 2000);

                        DialogService.HideLoading();

                        var adapter = new TrackOrderAdapter(track);

                        lstOrder.Adapter = adapter;

                        GetListViewSize(lstOrder);

                        return;
                    }

                    var adapter1 = new TrackOrderAdapter(track);

                    lstOrder.Adapter = adapter1;

                    GetListViewSize(lstOrder);
                    DialogService.HideLoading();
                }
                catch (Exception ex)
                {
                    DialogService.HideLoading();
                }
            }
            else if (term == "Date")
            {
                try
                {
                    DialogService.ShowLoading("Fetching Details!");
                    CultureInfo provider = CultureInfo.InvariantCulture;

                    ToDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider));
                    FromDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider));
                    // Date mode searches by the dealer's own code over the chosen range.
                    track = await OCCServices.getOrderList(DealerInfo.dealerCode, FromDate, ToDate, 3);

                    if (track == null || track.Count == 0)
                    {
                        track = new List<AppsOrderList>();

                        DialogService.Toast("No records found.", 2000);

                        DialogService.HideLoading();

                        var adapter = new TrackOrderAdapter(track);

                        lstOrder.Adapter = adapter;

                        GetListViewSize(lstOrder);

                        return;
                    }

                    var adapter1 = new TrackOrderAdapter(track);

                    lstOrder.Adapter = adapter1;

                    GetListViewSize(lstOrder);

                    DialogService.HideLoading();
                }
                catch (Exception ex)
                {
                    DialogService.HideLoading();
                }
            }
            else
            {
                DialogService.Toast("Please select a valid input", 2000);
            }

        }

        /// <summary>
        /// Checks, in order: a network connection, that both dates parse as dd/MM/yyyy, that From
        /// is strictly before To, and that the span is at most 7 days. Example: From on day 1 and
        /// To on day 8 of the same month gives 7 days and passes; To on day 9 gives 8 and fails;
        /// equal dates fail.
        /// </summary>
        private bool validate()
        {
            CultureInfo provider = CultureInfo.InvariantCulture;

            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return false;
            }

            DateTime parsedFrom, parsedTo;
            // Proving both fields parse here means the ParseExact calls below and in the submit
            // handler cannot throw on format.
            if (!DateTime.TryParseExact(txtFromDate.Text, "dd/MM/yyyy", provider, DateTimeStyles.None, out parsedFrom)
                || !DateTime.TryParseExact(txtToDate.Text, "dd/MM/yyyy", provider, DateTimeStyles.None, out parsedTo))
            {
                DialogService.WarnToast("Warning", "Please enter dates as dd/MM/yyyy", 2000);
                return false;
            }

            if (DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider) >= DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider))
            {
                DialogService.WarnToast("Warning", "From date should be less than To date", 2000);
                return false;
            }

            var datedifference = DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", provider).Subtract(DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", provider));

            if (datedifference.TotalDays > 7)
            {
                DialogService.WarnToast("Warning", "Date different should not be greater then 7 days", 2000);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the list view's height from the sum of each row's measured height, plus dividers
        /// between rows, plus a fixed extra. With no adapter it returns without changes.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter listAdapter = myListView.Adapter;
            if (listAdapter == null)
            {
                // pre-condition
                return;
            }

            int totalHeight = 0;
            int desiredWidth = MeasureSpec.MakeMeasureSpec(myListView.Width, MeasureSpecMode.Unspecified);
            View listItem = null;
            for (int i = 0; i < listAdapter.Count; i++)
            {
                // Reuses the previous row view as the convertView, so only one row view is
                // inflated for the whole measurement.
                listItem = listAdapter.GetView(i, listItem, myListView);
                listItem.Measure(MeasureSpec.MakeMeasureSpec(desiredWidth, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                totalHeight += listItem.MeasuredHeight;
            }
            var pars = myListView.LayoutParameters;
            // One row adds 320 px; any other count adds 1200. Example: three rows of 100 px with
            // divider 2 give 300 + 4 + 1200 = 1504. Zero rows take the else branch: 0 − divider +
            // 1200.
            if (listAdapter.Count == 1)
            {
                pars.Height = totalHeight + (myListView.DividerHeight * (listAdapter.Count - 1)) + 320;
                myListView.LayoutParameters = pars;
                myListView.RequestLayout();
            }
            else
            {
                pars.Height = totalHeight + (myListView.DividerHeight * (listAdapter.Count - 1)) + 1200;
                myListView.LayoutParameters = pars;
                myListView.RequestLayout();
            }
        }


    }
}
