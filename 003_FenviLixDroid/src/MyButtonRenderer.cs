/*
 * Removes the elevation shadow from the native Android button behind each Xamarin.Forms Button on
 * API level 21 and later.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using FenviLix;
using FenviLix.Droid;
using Android.Widget;

namespace FenviLix.Droid
{
    public class MyButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // A null NewElement means the renderer is being detached, so there is no control to
            // restyle.
            if (e.NewElement == null)
            {
                return;
            }

            // View elevation only exists from API 21, so older devices keep their default look.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                this.Control.Elevation = 0;
            }
        }
    }
}
