/*
 * Replaces the renderer for all Forms ProgressBars so that each native bar animates in
 * indeterminate mode.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(ProgressBar), typeof(FenviLix.Droid.ProgressRenderer))]
namespace FenviLix.Droid
{
    public class ProgressRenderer : Xamarin.Forms.Platform.Android.ProgressBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);
            // This applies only on first attachment, when there was no previous element. The bar
            // then stays indeterminate, so Progress values no longer drive what it shows.
            if (e.OldElement == null && Element != null)
            {
                var ph = Control;
                ph.Indeterminate = true;
            }
        }
    }
}
