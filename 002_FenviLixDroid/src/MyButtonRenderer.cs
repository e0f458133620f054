/*
 * Removes the native shadow from every MyButton on Android by setting the underlying button's
 * elevation to zero.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ButtonRenderer = Xamarin.Forms.Platform.Android.ButtonRenderer;
using Drawablee = Android.Graphics.Drawables.Drawable;
using ColorDrawable = Android.Graphics.Drawables.ColorDrawable;
using FenviLix;
using FenviLix.Droid;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MyButton), typeof(MyButtonRenderer))]
namespace FenviLix.Droid
{
    public class MyButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // A null NewElement means the renderer is being detached, so there is nothing to
            // style.
            if (e.NewElement == null) return;
            // View.Elevation exists only from API 21, so older devices skip this step.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                Control.Elevation = (0);
            }
        }
    }
}
