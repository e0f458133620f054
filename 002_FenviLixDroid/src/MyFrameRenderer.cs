/*
 * Registered for the base Frame type, so it replaces the default renderer for every Frame in the
 * app and turns on HasShadow for each one.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using FenviLix.Droid;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AWindowManagerLayoutParams = Android.Views.WindowManagerLayoutParams;
using Buttono = Android.Widget.Button;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(Frame), typeof(MyFrameRenderer))]
namespace FenviLix.Droid
{
    public class MyFrameRenderer : FrameRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            // This writes to the Forms element, overriding any HasShadow value the page set. A
            // null NewElement means the frame is being detached.
            if (e.NewElement != null)
                e.NewElement.HasShadow = true;
        }
    }
}
