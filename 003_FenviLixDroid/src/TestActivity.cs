/*
 * Shows a screen whose whole content is the layout_top_with_back layout, inflated in OnCreate
 * after the base call and kept in orderView.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Content;
using FenviLix;
using FenviLix.Models;
using FenviLix.Droid.Adapters;
using FenviLix.Services;
using Acr.UserDialogs;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;


namespace FenviLix.Droid
{
    [Activity(Label = "TestActivity")]
    public class TestActivity : AppCompatActivity
    {
        private View orderView;
  
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With a null root the layout is created unattached, and then it is set as the
            // activity's content.
            orderView = LayoutInflater.Inflate(Resource.Layout.layout_top_with_back, null, false);
            SetContentView(orderView);
        }
    }
}
