/*
 * Restyles the native field of every MyDatePicker with an underline background, small padding,
 * orange-red text, start alignment and the shared medium font size.
 */
using FenviLix;
using FenviLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Android.Content;

[assembly: ExportRenderer(typeof(MyDatePicker), typeof(MyDatePickerRenderer))]
namespace FenviLix.Droid
{
    public class MyDatePickerRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Background, padding, text color and size match MyCustomPickerRenderer; only the text
            // alignment differs.
            Control.SetBackgroundResource(Resource.Drawable.underline_shape_xamarin);
            Control.SetPadding(5, 2, 0, 0);
            Control.SetTextColor(Color.OrangeRed);
            Control.TextAlignment = Android.Views.TextAlignment.TextStart;
            Control.TextSize = (float)Values.MediumFont;

        }
    }
}
