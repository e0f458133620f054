/*
 * Renders the Xamarin.Forms dashboard page as a native Android layout, with two image taps that
 * open other pages. OnElementChanged inflates the layout and makes its toolbar the activity's
 * action bar with a back icon. It then looks up the two image views and attaches their click
 * handlers, in that order. OnLayout stretches the inflated view over the renderer's full bounds on
 * every layout pass. Each tap pushes a new modal page onto the navigation of the current Forms
 * main page.
 */
using System;
using System.ComponentModel;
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
using FenviLix;
using FenviLix.Droid.Activities;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using ImageButton = Android.Widget.ImageButton;
using Toolbar = Android.Support.V7.Widget.Toolbar;
[assembly: ExportRenderer(typeof(PSDashboardDetail), typeof(PSDashboard))]
namespace FenviLix.Droid.Activities
{
  /// <summary>
  /// Per the assembly-level ExportRenderer attribute, Xamarin.Forms uses this renderer for
  /// PSDashboardDetail pages, and all content comes from the inflated Android layout.
  /// </summary>
  [Activity(Label = "PSDashboard")]
  public class PSDashboard : PageRenderer
  {
    private AppCompatActivity activity;
    private View orderView;
    private Toolbar toolbar;
    private ImageButton btnMenu;
    private ImageView imgPlace;
    private ImageView imgTrack;
    private ImageView imgApprove;

    public PSDashboard()
    {
    }

    protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
    {
      // The host context must be an AppCompatActivity; otherwise the cast yields null and the
      // inflate on the next line throws.
      activity = this.Context as AppCompatActivity;
      // The layout is inflated with no parent, so it is attached by AddView below and sized by
      // hand in OnLayout.
      orderView = activity.LayoutInflater.Inflate(Resource.Layout.activity_ps_dashboard, null, false);
      btnMenu = orderView.FindViewById<ImageButton>(Resource.Id.BtnMenu);

      toolbar = orderView.FindViewById<Toolbar>(Resource.Id.toolbar);
      toolbar.Title = "";
      toolbar.SetNavigationIcon(Resource.Drawable.back_icon);

      // With the toolbar as support action bar and home-as-up enabled, the back icon set above
      // becomes the up button.
      activity.SetSupportActionBar(toolbar);
      activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
      activity.SupportActionBar.SetDisplayShowHomeEnabled(true);
      // SetupUserInterface must run first, because the handlers are attached to the image fields
      // it assigns.
      SetupUserInterface();
      SetupEventHandlersAsync();

      AddView(orderView);
      this.Init();
    }
    private async Task Init()
    {
      
    }

    protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged(sender, e);

      if (e.PropertyName.Equals("Renderer"))
      {
        var element = (PSDashboardDetail)Element;
      }
    }

    protected override void OnLayout(bool changed, int l, int t, int r, int b)
    {
      base.OnLayout(changed, l, t, r, b);

      // Exact specs force the child to the renderer's size; for l=0, r=1080, t=0, b=1920 the view
      // is measured and laid out at exactly 1080 by 1920 from its own origin.
      var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
      var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

      orderView.Measure(msw, msh);
      orderView.Layout(0, 0, r - l, b - t);
    }

    private void SetupUserInterface()
    {
      imgPlace = orderView.FindViewById<ImageView>(Resource.Id.imgPlaceOrder);
      imgTrack = orderView.FindViewById<ImageView>(Resource.Id.imgTrackOrder);
    }

    public async void SetupEventHandlersAsync()
    {
      imgPlace.Click += ImgPlace_Click;
      imgTrack.Click += ImgTrack_Click;
    }

    /// <summary>
    /// Opens TrackOrder modally on the main page's Forms navigation; the handler returns without
    /// waiting for the push to complete.
    /// </summary>
    public void ImgTrack_Click(object sender, EventArgs e)
    {
      ((VisualElement)Xamarin.Forms.Application.Current.MainPage).Navigation.PushModalAsync(new TrackOrder());
    }

    /// <summary>
    /// Same pattern as ImgTrack_Click, but opens DealerDetail.
    /// </summary>
    public void ImgPlace_Click(object sender, EventArgs e)
    {
      ((VisualElement)Xamarin.Forms.Application.Current.MainPage).Navigation.PushModalAsync(new DealerDetail());
    }
  }
}
