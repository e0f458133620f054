/*
 * Hosts an Android order-tracking screen inside a Xamarin.Forms page: the renderer inflates a
 * native layout, fills it with a search-mode spinner, a code field and a from/to date pair, and
 * shows the matching orders in a list. Control runs from OnElementChanged (which looks up the
 * views and wires the handlers) to the spinner setup in OnElementPropertyChanged, then to
 * BtnSubmit_Click. BtnSubmit_Click checks the input with validate, calls OCCServices.getOrderList
 * with the chosen mode and binds the rows to a TrackOrderAdapter. The two calendar buttons share
 * the fromValue/toValue flags with OnDateSet so that the one picker callback knows which date
 * field to write.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using FenviLix.Models.HybrisDataModels;
using System.Collections.Generic;
using FenviLix.Services;
using System;
using FenviLix.Droid.Adapters;
using System.Threading.Tasks;
using Object = Java.Lang.Object;
using FenviLix.Models;
using Plugin.CurrentActivity;
using View = Android.Views.View;
using ListView = Android.Widget.ListView;
using ScrollView = Android.Widget.ScrollView;
using ImageButton = Android.Widget.ImageButton;
using DatePicker = Android.Widget.DatePicker;

namespace FenviLix.Droid.Activities
{

    [Activity(Label = "TrackOrderActivity")]
    public class TrackOrderActivity : PageRenderer, DatePickerDialog.IOnDateSetListener
    {
        View orderView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        ImageButton btnMenu, btnSubmit, btnFromCalender, btnToCalender;
        ListView lstOrder;
        EditText txtToDate, txtFromDate, txtDealerCode;
        /// <summary>
        /// Flags read by OnDateSet: a calendar button sets its own flag to 1 and the other to 0,
        /// and OnDateSet clears the flag after writing the date.
        /// </summary>
        int fromValue, toValue;
        string FromDate, ToDate;
        ScrollView lytScroll;
        /// <summary>
        /// Holds the last result of getOrderList; a null result is replaced by an empty list before
        /// use.
        /// </summary>
        private List<AppsOrderList> track = new List<AppsOrderList>();
        Spinner payTermSpinner;
        /// <summary>
        /// Holds the search mode text chosen in the spinner; BtnSubmit_Click compares it against
        /// the three option strings, and until a selection arrives it matches none of them.
        /// </summary>
        string term = string.Empty;
        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            // Inflates the native layout and makes its toolbar the activity's support action bar
            // with a back icon and an empty title.
            activity = Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.orderView, null, false);

            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btnMenu);
            toolbar = orderView.FindViewById(Resource.Id.toolbar) as AndroidX.AppCompat.Widget.Toolbar;
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.back_drawable);

            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

           

            // SetupUserInterface must run first, because it assigns btnSubmit and payTermSpinner,
            // which SetupEventHandlers and OnElementPropertyChanged then use.
            SetupUserInterface();
            SetupEventHandlers();

            AddView(orderView);
            Init();
        }
        async Task Init()
        {
           
        }

       

        //Need this - otherwise screen will be covered by menu bar
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Exact measure specs of the renderer's own width and height make the inflated view
            // fill exactly the bounds Forms gives this renderer.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }
        List<string> searchby;
        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The spinner is filled only when the Renderer property changes; the list order sets
            // the index that PayTermSpinner_ItemSelected reads back.
            if (e.PropertyName == "Renderer")
            {
                TrackOrder pc = (TrackOrder)Element;
                searchby = new List<string>() { "Dealer Code", "STP Code", "Order Number" };
                if (searchby.Count > 0)
                {
                    payTermSpinner.Adapter = new ArrayAdapter<string>(activity, Android.Resource.Layout.SimpleSpinnerItem, searchby);
                    payTermSpinner.ItemSelected += PayTermSpinner_ItemSelected;
                }
            }
        }

        /// <summary>
        /// Recolours the selected item's text black, then stores the option text at the selected
        /// position in term.
        /// </summary>
        private void PayTermSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                // A failed cast or a null SelectedView is swallowed by the empty catch, so term is
                // still updated below.
                TextView tv = (TextView)spinner.SelectedView;
                tv.SetTextColor(Color.Black.ToAndroid());
            }
            catch (Exception) { }

            // The position indexes searchby directly because the adapter was built from that same
            // list in the same order.
            term = searchby[(e.Position)];
        }
        private void SetupUserInterface()
        {

            try
            {
                btnSubmit = orderView.FindViewById<ImageButton>(Resource.Id.btnSubmit);
                txtDealerCode = orderView.FindViewById(Resource.Id.txtDealerCode) as EditText;
                txtFromDate = orderView.FindViewById(Resource.Id.txtFromDate) as EditText;
                txtToDate = orderView.FindViewById(Resource.Id.txtToDate) as EditText;
               
                btnFromCalender = orderView.FindViewById<ImageButton>(Resource.Id.btnFromCalender);
                btnToCalender = orderView.FindViewById<ImageButton>(Resource.Id.btnToCalender);
               

                lstOrder = orderView.FindViewById<ListView>(Resource.Id.lstOrder);
               
                lytScroll = orderView.FindViewById<ScrollView>(Resource.Id.lytScroll);
                payTermSpinner = orderView.FindViewById<Spinner>(Resource.Id.payTermSpinner);

                // Defaults the range to the last seven days, from today minus 7 to today, which is
                // exactly the widest span validate accepts.
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                var currentDate = DateTime.Now;
                var lastWeekDate = DateTime.Now.AddDays(-7);
                txtToDate.Text = currentDate.ToString("dd/MM/yyyy", culture);
                txtFromDate.Text = lastWeekDate.ToString("dd/MM/yyyy", culture);
                // Each calendar button raises its own flag and clears the other before opening the
                // picker, so OnDateSet writes to only one field.
                btnFromCalender.Click += (sender, e) => { fromValue = 1; toValue = 0; OnClickFromDate(); };
                btnToCalender.Click += (sender, e) => { toValue = 1; fromValue = 0; OnClickToDate(); };
                
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Converts dp to pixels by multiplying by the display density and rounding, e.g. 10 dp at
        /// density 2.5 gives 25 px.
        /// </summary>
        public static int dpToPx(int dp)
        {
            var currentActivity = CrossCurrentActivity.Current.Activity;
            float density = currentActivity.ApplicationContext.Resources.DisplayMetrics.Density;
            return (int)Math.Round(dp * density);
        }
        /// <summary>
        /// Opens a date picker that starts at the date currently in the From field; parse errors
        /// are swallowed and no dialog appears.
        /// </summary>
        void OnClickFromDate()
        {
            try
            {

                DateTime dt = new DateTime(Convert.ToInt32(txtFromDate.Text.Split('/')[2]), Convert.ToInt32(txtFromDate.Text.Split('/')[1]), Convert.ToInt32(txtFromDate.Text.Split('/')[0]));
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                string dat = txtFromDate.Text;
                DateTime date = DateTime.ParseExact(dat, "dd/MM/yyyy", culture);
                // DatePickerDialog takes a zero-based month, so the parsed month is reduced by
                // one.
                DatePickerDialog datePickerDialog = new DatePickerDialog(Context, (DatePickerDialog.IOnDateSetListener)this, date.Year, date.Month - 1, date.Day);
                datePickerDialog.Show();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Same as OnClickFromDate but starts the picker from the To field.
        /// </summary>
        void OnClickToDate()
        {
            try
            {
                DateTime dt = new DateTime(Convert.ToInt32(txtToDate.Text.Split('/')[2]), Convert.ToInt32(txtToDate.Text.Split('/')[1]), Convert.ToInt32(txtToDate.Text.Split('/')[0]));
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                string dat = txtToDate.Text;
                DateTime date = DateTime.ParseExact(dat, "dd/MM/yyyy", culture);
                DatePickerDialog datePickerDialog = new DatePickerDialog(Context, (DatePickerDialog.IOnDateSetListener)this, date.Year, date.Month - 1, date.Day);
                datePickerDialog.Show();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Receives the picked date for whichever field's flag is set and writes it back as
        /// dd/MM/yyyy.
        /// </summary>
        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            if (fromValue == 1)
            {
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                // The picker reports months from zero, so picking the third month gives 2, which
                // becomes 3 and is written as 03.
                month = month + 1;
                string dateValues = (year.ToString() + "/" + month.ToString() + "/" + dayOfMonth.ToString()).ToString();
                // FindViewById on the renderer finds the field inside orderView because orderView
                // was added as a child in OnElementChanged.
                FindViewById<EditText>(Resource.Id.txtFromDate).Text = DateTime.ParseExact(dateValues, "yyyy/M/d", culture).ToString("dd/MM/yyyy", culture);
                fromValue = 0;
            }
            if (toValue == 1)
            {
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                month = month + 1;
                string dateValues = (year.ToString() + "/" + month.ToString() + "/" + dayOfMonth.ToString()).ToString();
                FindViewById<EditText>(Resource.Id.txtToDate).Text = DateTime.ParseExact(dateValues, "yyyy/M/d", culture).ToString("dd/MM/yyyy", culture);
                toValue = 0;
            }
        }
        async Task SetupEventHandlers()
        {
            btnSubmit.Click += BtnSubmit_Click;
            
        }
        /// <summary>
        /// Validates the input, then runs one of three search branches chosen by term; each shows a
        /// loading dialog, converts both dates and queries getOrderList.
        /// </summary>
        public async void BtnSubmit_Click(object sender, EventArgs e)
        {
            try { 
                if (validate() == false)
                {
                    return;
                }
                if(term== "Dealer Code")
                {
                    // For a dealer code, the search runs only when the text parses as a 32-bit
                    // int; otherwise the method ends without a message.
                    int i;
                    bool isInt = Int32.TryParse(txtDealerCode.Text, out i);
                    if(isInt)
                    {
                        // Left-pads the code with zeros up to ten characters and writes it back to
                        // the field, e.g. 12345 becomes 0000012345.
                        if (txtDealerCode.Text.Length < 10)
                        {
                            while (txtDealerCode.Text.Length != 10)
                            {
                                txtDealerCode.Text = "0" + txtDealerCode.Text;
                            }

                        }
                        try
                        {
                            DialogService.ShowLoading("Fetching Details!");
                            var culture = System.Globalization.CultureInfo.InvariantCulture;
                            // Reparses the dd/MM/yyyy text and formats it as yyyyMMdd, so the
                            // service gets year, month and day digits with no separators.
                            ToDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", culture));
                            FromDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", culture));
                           
                            // The last argument selects the search mode: 1 for dealer code, 2 for
                            // STP code and 3 for order number, matching the branch.
                            track = await OCCServices.getOrderList(txtDealerCode.Text, FromDate, ToDate, 1);
                            if (track == null)
                            {
                                track = new List<AppsOrderList>();
                            }
                            if (track.Count == 0)
                            {
                                DialogService.Toast("No records found.", 2000);
                                DialogService.HideLoading();
                                // An empty adapter is still bound so that rows from an earlier
                                // search are cleared from the list.
                                lstOrder.Adapter = new TrackOrderAdapter(track);
                                GetListViewSize(lstOrder);
                            }
                            else
                            {
                                lstOrder.Adapter = new TrackOrderAdapter(track);
                                GetListViewSize(lstOrder);
                                DialogService.HideLoading();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the query or the binding only hides the loading
                            // dialog; no error is shown.
                            DialogService.HideLoading();
                        }
                    }
                }
                else if(term == "STP Code")
                {
                    // The STP code branch sends the field text as typed, with no int check or zero
                    // padding.
                    try
                    {
                        DialogService.ShowLoading("Fetching Details!");
                        var culture = System.Globalization.CultureInfo.InvariantCulture;
                        ToDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", culture));
                        FromDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", culture));
                      
                        // Mode 2 marks an STP code search.
                        track = await OCCServices.getOrderList(txtDealerCode.Text, FromDate, ToDate, 2);
                        if (track == null)
                        {
                            track = new List<AppsOrderList>();
                        }
                        if (track.Count == 0)
                        {
                            DialogService.Toast("No records found.", 2000);
                            DialogService.HideLoading();
                            lstOrder.Adapter = new TrackOrderAdapter(track);
                            GetListViewSize(lstOrder);
                        }
                        else
                        {
                            lstOrder.Adapter = new TrackOrderAdapter(track);
                            GetListViewSize(lstOrder);
                            DialogService.HideLoading();
                        }
                    }
                    catch (Exception ex)
                    {
                        DialogService.HideLoading();
                    }
                }
                else if (term == "Order Number")
                {
                    // The order number branch also sends the field text unchanged.
                    try
                    {
                        DialogService.ShowLoading("Fetching Details!");
                        var culture = System.Globalization.CultureInfo.InvariantCulture;
                        ToDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", culture));
                        FromDate = string.Format("{0:yyyyMMdd}", DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", culture));
                       
                        // Mode 3 marks an order number search.
                        track = await OCCServices.getOrderList(txtDealerCode.Text, FromDate, ToDate, 3);
                        if (track == null)
                        {
                            track = new List<AppsOrderList>();
                        }
                        if (track.Count == 0)
                        {
                            DialogService.Toast("No records found.", 2000);
                            DialogService.HideLoading();
                            lstOrder.Adapter = new TrackOrderAdapter(track);
                            GetListViewSize(lstOrder);
                        }
                        else
                        {
                            lstOrder.Adapter = new TrackOrderAdapter(track);
                            GetListViewSize(lstOrder);
                            DialogService.HideLoading();
                        }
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
            catch(Exception ex)
            {
                // Also catches parse exceptions thrown from validate, which runs before any
                // branch.
                DialogService.HideLoading();
            }
        }

      
        /// <summary>
        /// Checks, in this order, connectivity, a non-empty code, From strictly before To, and a
        /// span of at most seven days; the first failure shows a toast and returns false.
        /// </summary>
        private bool validate()
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (ConnectivityService.IsConnected == false)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return false;
            }
            else if (txtDealerCode.Text == string.Empty || txtDealerCode.Text == null)
            {
                DialogService.WarnToast("Warning", "Please enter valid input", 2000);
                return false;
            }
           
            else if (DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", culture) >= DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", culture))
            {
                DialogService.WarnToast("Warning", "From date should be less than To date", 2000);
                return false;
            }
            else
            {
                // The default range, today minus 7 to today, gives exactly 7.0 days, which passes
                // because only values above 7 are rejected.
                TimeSpan difference = DateTime.ParseExact(txtToDate.Text, "dd/MM/yyyy", culture).Subtract(DateTime.ParseExact(txtFromDate.Text, "dd/MM/yyyy", culture));
                double days = difference.TotalDays;
                if (days > 7)
                {
                    DialogService.WarnToast("Warning", "Date different should not be greater then 7 days", 2000);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Sizes the list to show all rows at once inside the scroll view by measuring every row
        /// the adapter produces and setting the list height to match.
        /// </summary>
        public void GetListViewSize(ListView myListView)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                return;
            }
            //set listAdapter in loop for getting final size
            int totalHeight = 0;
            int width = MeasureSpec.MakeMeasureSpec(myListView.Width, MeasureSpecMode.Unspecified);
            View mView = null;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                // Passing the previous row back as the recycled view lets the adapter reuse one
                // view while each row is measured in turn.
                mView = myListAdapter.GetView(size, mView, myListView);
                mView.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                totalHeight += mView.MeasuredHeight;
            }
            //setting listview item in adapter
            ViewGroup.LayoutParams @params = myListView.LayoutParameters;
            // The extra padding is 320 px for a single row and 1000 px otherwise, e.g. three rows
            // of 100 px with a 2 px divider give 300 + 4 + 1000 = 1304.
            if (myListAdapter.Count == 1)
            {
                @params.Height = totalHeight + myListView.DividerHeight * (myListAdapter.Count - 1) + 320;
                myListView.LayoutParameters = @params;
                myListView.RequestLayout();

            }
            else
            {
                // With an empty adapter the loop adds nothing and the divider term goes negative,
                // e.g. a 2 px divider gives 0 - 2 + 1000 = 998.
                @params.Height = totalHeight + myListView.DividerHeight * (myListAdapter.Count - 1) + 1000;
                myListView.LayoutParameters = @params;
                myListView.RequestLayout();
            }
        }
    }

    
}
