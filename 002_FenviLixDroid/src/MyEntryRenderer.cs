/*
 * Replaces the default background of every MyEntry's native edit text with the
 * underline_shape_saral drawable. It also sets a visible cursor, gray hint text and black input
 * text.
 */
using FenviLix;
using FenviLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(MyEntry), typeof(MyEntryRenderer))]
namespace FenviLix.Droid
{
    public class MyEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {

            base.OnElementChanged(e);

            // The styling runs only when the native edit text exists, so a renderer without a
            // Control is left untouched.
            if (Control != null)
            {
                var editText = Control; // Get native control instance
                // Setting this background replaces the platform's default underline entirely.
                editText.SetBackgroundResource(Resource.Drawable.underline_shape_saral); // Change the background
                editText.SetCursorVisible(true);
                editText.SetHintTextColor(Color.Gray);
                editText.SetTextColor(Color.Black);



            }
        }
    }
}
