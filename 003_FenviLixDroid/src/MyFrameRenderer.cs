/*
 * Registers this renderer for every Frame and switches the shadow on for each Frame it is attached
 * to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix;
using FenviLix.Droid;

[assembly: ExportRenderer(typeof(Frame), typeof(MyFrameRenderer))]
namespace FenviLix.Droid
{
    public class MyFrameRenderer : FrameRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            // NewElement is null when the renderer is detached, so nothing is set then.
            if (e.NewElement != null)
                e.NewElement.HasShadow = true;
        }
    }
}
