/*
 * Restyles the native text field of every MyCustomPicker. It gets an underline background, small
 * padding, orange-red text and hint, end alignment and the shared medium font size.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix;
using FenviLix.Droid;
using Color = Android.Graphics.Color;
using Android.Content;

[assembly: ExportRenderer(typeof(MyCustomPicker), typeof(MyCustomPickerRenderer))]

namespace FenviLix.Droid
{
    public class MyCustomPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            Control.SetBackgroundResource(Resource.Drawable.underline_shape_xamarin);
            // Padding is in pixels: 5 left, 2 top, and none on the right or bottom.
            Control.SetPadding(5, 2, 0, 0);
            Control.SetTextColor(Color.OrangeRed);
            Control.SetHintTextColor(Color.OrangeRed);
            Control.TextAlignment = Android.Views.TextAlignment.ViewEnd;
            // Values.MediumFont is narrowed to float for the native TextSize.
            Control.TextSize = (float)Values.MediumFont;



        }
    }
}
