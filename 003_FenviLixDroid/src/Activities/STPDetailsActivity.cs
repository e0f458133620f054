/*
 * Renders the STP details page as a native Android layout with a search box over a local SQLite
 * table of STPData. The connection is opened with the dealer code as its name when the renderer is
 * constructed. Each text change of three or more characters re-reads the whole table, filters it
 * by code and name, binds the matches to the list and then sets the list's height to fit all of
 * its rows.
 */
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using FenviLix.Droid.Activities;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using SlideMenu = Xamarin.Forms.MasterDetailPage;
using System.Linq;
using SQLite;
using FenviLix.Models.HybrisDataModels;
using FenviLix;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using ImageButton = Android.Widget.ImageButton;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;

[assembly: ExportRenderer(typeof(STPDetails), typeof(STPDetailsActivity))]

namespace FenviLix.Droid.Activities
{
  [Activity(Label = "STPDetailsActivity")]
  public class STPDetailsActivity : PageRenderer
  {
    private View orderView;
    private EditText txtName;
    private Button btnPicker;
    private Toolbar toolbar;
    private AppCompatActivity activity;
    private ImageButton btnMenu;
    private ListView lstPacks;
    private Button btnClearCart;
    private SQLiteConnection db;
    /// <summary>
    /// Holds the full table from the most recent query and is replaced on each qualifying
    /// keystroke.
    /// </summary>
    private List<STPData> packs = new List<STPData>();

    public STPDetailsActivity()
    {
      // The database name is DealerInfo.dealerCode as it stands when the renderer is constructed,
      // so the dealer must already be set by then.
      db = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
    }

    protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
    {
      activity = this.Context as AppCompatActivity;
      // Inflated without a parent; attached by AddView and sized in OnLayout.
      orderView = activity.LayoutInflater.Inflate(Resource.Layout.activity_stp_screen, null, false);
      btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.BtnMenu);


      toolbar = orderView.FindViewById<Toolbar>(Resource.Id.toolbar);
      toolbar.Title = "";
      toolbar.SetNavigationIcon(Resource.Drawable.back_icon);

      activity.SetSupportActionBar(toolbar);
      activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
      activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
      SetupUserInterface();
      SetupEventHandlers();

      AddView(orderView);
      this.Init();
    }
    private async Task Init()
    {
      
    }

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
        txtName = orderView.FindViewById<EditText>(Resource.Id.txtNameContrator);
        lstPacks = orderView.FindViewById<ListView>(Resource.Id.lstPacks);
        btnClearCart = orderView.FindViewById<Button>(Resource.Id.btnCartSync);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Sums every row's height and the dividers' height, then sets the list to that fixed height;
    /// for example, 4 rows of 120 px with a 2 px divider give 480 + 3×2 = 486. A list with no
    /// adapter is left unchanged.
    /// </summary>
    public void GetListViewSize(ListView myListView)
    {
      IListAdapter myListAdapter = myListView.Adapter;
      if (myListAdapter == null)
      {
        return;
      }
      int totalHeight = 0;
      for (int size = 0; size < myListAdapter.Count; size++)
      {
        // A null convertView makes the adapter create a fresh row on each call, and Measure(0, 0)
        // measures it with unspecified size.
        View listItem = myListAdapter.GetView(size, null, myListView);
        listItem.Measure(0, 0);
        totalHeight += listItem.MeasuredHeight;
      }

      int totalDividersHeight = myListView.DividerHeight * (myListAdapter.Count - 1);

      // Assigning LayoutParameters back requests a new layout with the computed height.
      ViewGroup.LayoutParams layoutParams = myListView.LayoutParameters;
      layoutParams.Height = totalHeight + totalDividersHeight;
      myListView.LayoutParameters = layoutParams;
    }

    private void SetupEventHandlers()
    {
      txtName.TextChanged += TxtName_TextChanged; ;
    }

    public void TxtName_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Text shorter than three characters leaves the previous results on screen.
      if (txtName.Text.Length >= 3)
      {
        var data = from x in db.Table<STPData>()
                   select x;
        packs = data.ToList();
        // Code matches if the text is its prefix or a substring, compared both as stored and
        // lowercased; name matches only as a prefix. The typed text itself is not lowercased, so
        // "pun" matches a name "Pune Site" through the lowercased test but not "New Pune".
        var pageResults = packs.Where(
  x => (x.code.ToLower().StartsWith(txtName.Text)) ||
       (x.code.StartsWith(txtName.Text)) ||
       (x.code.ToLower().Contains(txtName.Text)) ||
       (x.code.Contains(txtName.Text)) ||
       (x.name.ToLower().StartsWith(txtName.Text)) ||
       (x.name.StartsWith(txtName.Text)) ||
       (x.name.StartsWith(txtName.Text)));

        // The emptiness test is on the whole table, not on the matches.
        if (packs == null || packs.Count == 0)
        {
          DialogService.Toast("Cannot fetch packs now. Please try again later.", 2000);
          DialogService.HideLoading();
          return;
        }
        DialogService.HideLoading();
        // The adapter is given only the rows in pageResults.
        lstPacks.Adapter = new STPDetailsAdapter(pageResults.ToList());
        // Sizing runs after binding so the height counts the new rows.
        GetListViewSize(lstPacks);
      }
    }
  }
}
