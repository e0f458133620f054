/*
 * Forces the native Android progress bar behind each Xamarin.Forms ProgressBar into indeterminate
 * mode, so it animates continuously instead of showing a progress value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using FenviLix;
using FenviLix.Droid;
using Android.Widget;

namespace FenviLix.Droid
{
    public class ProgressRenderer : ProgressBarRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);

            // The mode is set only on first attachment, not on element replacement or detachment.
            if (e.OldElement != null || this.Element == null)
            {
                return;
            }

            this.Control.Indeterminate = true;
        }
    }
}
