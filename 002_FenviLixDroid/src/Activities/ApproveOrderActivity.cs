/*
 * Renders a Xamarin.Forms page natively by inflating an Android layout, making its toolbar the
 * activity's action bar with a close icon, and then loading the last seven days of orders into a
 * list view. The fetched orders are kept in approveList, which is the source both for the first
 * adapter and for every search-bar filter. Each time the adapter is replaced, GetListViewSize
 * recomputes the list's height from its measured rows. OnLayout makes the inflated view fill the
 * renderer's bounds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;
using FenviLix.Androids.Views;
using Plugin.CurrentActivity;
using Android.Text;
using FenviLix.Droid.Adapters;
using System.Globalization;

namespace FenviLix.Droid.Activities
{
    [Activity(Label = "ApproveOrderActivity")]
    public class ApproveOrderActivity : PageRenderer
    {
        ListView lstOrder;
        View orderView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        ImageButton btnMenu, btnSubmit, btnFromCalender, btnToCalender;
        EditText txtToDate,txtFromDate,txtDealerCode;
        int fromValue ;
        int toValue;
        string FromDate;
        string ToDate;
        ScrollView lytScroll;
        Spinner searchOptionSpinner;
        AutoCompleteTextView txtSTP;
        List<AppsOrderList> approveList = new List<AppsOrderList>();
        List<AppsOrderList> newApproveList = new List<AppsOrderList>();
        string term = string.Empty;
        List<string> searchby;
        SQLiteConnection db;
        List<STPData> stpdata;
        EditText searchBar;

        public ApproveOrderActivity()
        {
            db = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection();
        }

        /// <summary>
        /// SetupUserInterface must run before Init, because Init assigns lstOrder.Adapter. Init is
        /// called without await, so this method returns while the fetch is still running.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = this.Context as AppCompatActivity;
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.ApproveOrderLayout, null, false);
            btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.btn_back);
            toolbar = orderView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Mipmap.androidClose_blue);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
            SetupUserInterface();
            this.AddView(orderView);

            Init();
        }
        /// <summary>
        /// With no connection, a toast is shown and the list keeps no adapter. Otherwise the
        /// service is queried for the range from seven days ago to today. A null result is replaced
        /// with an empty list, so the search filter can still enumerate approveList.
        /// </summary>
        private async Task Init()
        {
            if (!ConnectivityService.IsConnected)
            {
                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                return;
            }
            else
            {
                // Both dates are written as dd/MM/yyyy, parsed back with the same format and
                // rewritten as eight-digit yyyyMMdd strings. The invariant culture keeps day,
                // month and year positions fixed whatever the device locale.
                CultureInfo provider = CultureInfo.InvariantCulture;
                 string dateValue = DateTime.Now.ToString("dd/MM/yyyy", provider);
                string datedge = DateTime.Now.AddDays(-7).ToString("dd/MM/yyyy", provider);
                try
                {
                    DialogService.ShowLoading("Fetching Details!");
                    ToDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(dateValue, "dd/MM/yyyy", provider));

                    FromDate = String.Format("{0:yyyyMMdd}", DateTime.ParseExact(datedge, "dd/MM/yyyy", provider));
                    approveList = await OCCServices.getApproveOrderList(FromDate, ToDate, 1);
                    if (approveList == null  || approveList.Count==0)
                    {
                        approveList = new List<AppsOrderList>();
                        DialogService.Toast("No records found.", 2000);
                        DialogService.HideLoading();
                        lstOrder.Adapter = new ApproveOrderAdapter(approveList);
                        GetListViewSize(lstOrder);
                        return;
                    }
                    else
                    {
                        lstOrder.Adapter = new ApproveOrderAdapter(approveList);
                        GetListViewSize(lstOrder);                 
                        DialogService.HideLoading();
                        return;
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the fetch or the binding only clears the loading dialog,
                    // leaving whatever adapter the list had before.
                    DialogService.HideLoading();
                    return;
                }
            }
        }
    
        

        /// <summary>
        /// The inflated view is not measured by the Forms layout pass, so it gets exact specs equal
        /// to the renderer's width and height and is placed at the origin.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }
        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Renderer")
            {

                var element = (ApproveOrder)this.Element;
            }
           
        }
        /// <summary>
        /// Exceptions from missing view ids are swallowed, which leaves the affected fields null.
        /// </summary>
        private void SetupUserInterface()
        {
            try
            {
                lstOrder = orderView.FindViewById<ListView>(Resource.Id.searchResultListView);
                lytScroll = orderView.FindViewById<ScrollView>(Resource.Id.scrollView_main);             
                searchBar =orderView.FindViewById<EditText>(Resource.Id.searchBar1);
                searchBar.TextChanged +=searchBar_TextChanged;               
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// The filter always starts from the full approveList, so shortening the query widens the
        /// results again. It matches a case-insensitive substring of customerCode or stpName. For
        /// example, "ab" matches the code "XAB12".
        /// </summary>
        private void searchBar_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {



            var st1 = searchBar.Text.ToLower();

            // to handle when user is deleting text
            if (st1 == "")
            {
                lstOrder.Adapter = new ApproveOrderAdapter(approveList);
                GetListViewSize(lstOrder);
                return;
            }

            List<AppsOrderList> sList;
            sList = approveList.Where(a => a.customerCode.ToLower().Contains(st1) || a.stpName.ToLower().Contains(st1)).ToList();

            lstOrder.Adapter = new ApproveOrderAdapter(sList);
            GetListViewSize(lstOrder);

        }
        /// <summary>
        /// Rows are measured one at a time, and each returned view is passed back as convertView
        /// for the next row. The summed heights are then used to set an explicit list height.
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
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(myListView.Width, MeasureSpecMode.Unspecified);
            View mView = null;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                mView = myListAdapter.GetView(size, mView, myListView);

                mView.Measure(View.MeasureSpec.MakeMeasureSpec(desiredWidth, MeasureSpecMode.AtMost),
                View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                totalHeight += mView.MeasuredHeight;

            }

            //Get ListView Parameters
            ViewGroup.LayoutParams prms = myListView.LayoutParameters;
            // A single row adds 320 px and any other count adds 1000 px. For example, three 200 px
            // rows with 2 px dividers give 600 + 4 + 1000 = 1604. With no rows, Count - 1 is -1,
            // so the height is 1000 minus one divider height.
            if (myListAdapter.Count == 1)
            {
                prms.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1)) + 320;
                myListView.LayoutParameters = prms;
                myListView.RequestLayout();
            }
            else
            {
                prms.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1)) + 1000;
                myListView.LayoutParameters = prms;
                myListView.RequestLayout();
            }
        }
    }  

    
}
