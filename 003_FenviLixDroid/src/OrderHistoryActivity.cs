/*
 * Replaces a Xamarin.Forms page with a native Android order-history screen. When the element
 * changes, it inflates the OrderHistory layout, installs the layout's toolbar as the activity's
 * action bar, loads history cart items from the SQLite connection newest first, and binds them to
 * a list. Searching and sorting never touch the database. Each one builds a fresh
 * HistoryListAdapter over a filtered or reordered copy of the loaded items. OnLayout places the
 * inflated view below a top band that is one fourteenth of the screen height.
 */
using System;
using Android.Widget;
using Android.Views;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Content;
using Android.Util;
using Android.Content.Res;
using Android.Text;

namespace FenviLix.Droid
{
    public class OrderHistoryActivity : PageRenderer
    {
        AppCompatActivity activity;

        Android.Views.View historyView;
        SQLiteConnection db;
        /// <summary>
        /// All history items are loaded once, in OnElementChanged. Search and sort read this list
        /// and leave it unchanged.
        /// </summary>
        List<CartItem> items;
        HistoryListAdapter listAdapter;
        Android.Widget.ListView listV;
        EditText inputSearch;
        Android.Widget.ImageButton sortButton;
        Android.Widget.ImageButton btnBack;
        Android.Widget.Button btnOpenCart;
        Android.Support.V7.Widget.Toolbar toolbar;

        public OrderHistoryActivity() : base()
        {
            // The database is opened through the ISQLite dependency service before any element is
            // attached.
            db = DependencyService.Get<ISQLite>().GetConnection();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            activity = Context as AppCompatActivity;

            historyView = activity.LayoutInflater.Inflate(Resource.Layout.OrderHistory, this, false);
            toolbar = historyView.FindViewById(Resource.Id.toolbar_history) as Android.Support.V7.Widget.Toolbar;
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.userProfile);

            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            // SetupUserInterface must run before SetupEventHandlers, because it looks up the
            // button that SetupEventHandlers subscribes to.
            SetupUserInterface();
            SetupEventHandlers();

            // Keeps only rows whose Parent equals the history tag and orders them by Date
            // descending, so the newest come first.
            items = db.Table<CartItem>().Where(item => item.Parent.Equals(Values.HISTORY_TAG)).OrderByDescending(item => item.Date).ToList();

            listAdapter = new HistoryListAdapter(activity, items);

            listV = historyView.FindViewById<Android.Widget.ListView>(Resource.Id.listHistory);
            listV.Adapter = listAdapter;

            inputSearch = historyView.FindViewById<EditText>(Resource.Id.input_searchHistory);
            sortButton = historyView.FindViewById<Android.Widget.ImageButton>(Resource.Id.ibtn_sortHistory);

            inputSearch.TextChanged += InputSearch_TextChanged;

            sortButton.Click += sortByButtonClick;

            AddView(historyView);
        }

        /// <summary>
        /// Measures the inflated view to the renderer's exact size, then lays it out starting
        /// HeightPixels/14 from the top. For example, on a screen 1820 pixels high the view starts
        /// at 130 pixels, leaving that band uncovered.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            historyView.Measure(msw, msh);
            historyView.Layout(0, Resources.DisplayMetrics.HeightPixels/14, r - l, b - t);
        }

        void SetupUserInterface()
        {
            btnOpenCart = historyView.FindViewById<Android.Widget.Button>(Resource.Id.btn_ongoing);
        }

        void SetupEventHandlers()
        {
            btnOpenCart.Click += BtnOpenCart_Click;
        }

        void BtnOpenCart_Click(object sender, EventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OrderCartPage());
        }

        void InputSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            string searchText = inputSearch.Text.ToLower();
            // An empty search restores an adapter over the full list. Otherwise the match is
            // case-insensitive on SKU code or description, so "ab" matches code "AB12".
            if(searchText == "")
            {
                listAdapter = new HistoryListAdapter(activity, items);
                listV.Adapter = listAdapter;
                return;
            }
            List<CartItem> TempItems = items.Where(a => a.SKU_CODE.ToLower().Contains(searchText) || a.SKU_DESC.ToLower().Contains(searchText)).ToList();

            listAdapter = new HistoryListAdapter(activity, TempItems);
            listV.Adapter = listAdapter;
        }

        /// <summary>
        /// Shows a popup whose OK button rebinds the list sorted by confirmed quantity ascending.
        /// Tapping the label only closes the popup.
        /// </summary>
        public void sortByButtonClick(Object sender, EventArgs args)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(activity);
            var alert = builder.Create();
            var view = LayoutInflater.From(activity).Inflate(Resource.Layout.popup_descbox, null);
            alert.SetView(view);
            alert.Show();
            TextView label = view.FindViewById<TextView>(Resource.Id.popup_label);
            Android.Widget.Button okButton = view.FindViewById<Android.Widget.Button>(Resource.Id.popup_okButton);
            okButton.Click += (s, arg) =>
             {
                 // OrderBy makes a new list, so items keeps its date order for later searches.
                 List<CartItem> TempItems = items.OrderBy(temp => temp.CONF_QUANTITY).ToList();
                 listAdapter = new HistoryListAdapter(activity, TempItems);
                 listV.Adapter = listAdapter;
                 alert.Dismiss();
             };
            label.Click += (s, arg) =>
             {
                 alert.Dismiss();
             };
        }
    }
}
