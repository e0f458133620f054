/*
 * The assembly attribute registers this renderer for every Picker, so each native control gets a
 * drawable background, orange-red text and hint, end alignment and the shared medium font size.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using Android.Graphics;

[assembly: ExportRenderer(typeof(Picker), typeof(MyCustomPickerRenderer))]
namespace FenviLix.Droid
{
    public class MyCustomPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            // The base call runs first because it creates the native Control that the lines below
            // style.
            base.OnElementChanged(e);

            Control.SetBackgroundResource(Resource.Drawable.pickerbgroundproperty);
            Control.SetPadding(5, 2, 0, 0);
            Control.SetTextColor(Android.Graphics.Color.OrangeRed);
            Control.SetHintTextColor(Android.Graphics.Color.OrangeRed);
            Control.TextAlignment = Android.Views.TextAlignment.ViewEnd;
            Control.TextSize = (float)Values.MediumFont;
        }
    }
}
