/*
 * The assembly attribute registers this renderer for every Entry, so each native edit text shows a
 * drawable background, a visible cursor, gray hints and black text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix;
using FenviLix.Droid;
using Android.Graphics;
using Android.Text;
using Android.Content;

[assembly: ExportRenderer(typeof(Entry), typeof(MyEntryRenderer))]
namespace FenviLix.Droid
{
    public class MyEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Styling is skipped whenever the base call left no native Control.
            if (Control != null)
            {
                var editText1 = Control;
                editText1.SetBackgroundResource(Resource.Drawable.orderboardingentryproperties);
                editText1.SetCursorVisible(true);
                editText1.SetHintTextColor(Android.Graphics.Color.Gray);
                editText1.SetTextColor(Android.Graphics.Color.Black);
            }

        }
    }
}
