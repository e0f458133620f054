/*
 * The assembly attribute registers this renderer for every DatePicker, so each native control gets
 * a drawable background, small padding, centred orange-red text and the shared medium font size.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using Android.Graphics;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

[assembly: ExportRenderer(typeof(DatePicker), typeof(MyDatePickerRenderer))]
namespace FenviLix.Droid
{
    public class MyDatePickerRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            // The base call must come first because it builds the native Control that the
            // following lines restyle.
            base.OnElementChanged(e);

            Control.SetBackgroundResource(Resource.Drawable.datePickerProperties);
            Control.SetPadding(5, 2, 0, 0);
            Control.SetTextColor(Android.Graphics.Color.OrangeRed);
            Control.TextAlignment = Android.Views.TextAlignment.Center;
            Control.TextSize = (float)Values.MediumFont;
        }
    }
}
