/*
 * Gives an XStackLayout a background drawable chosen by name. Once the renderer is attached,
 * BackgroundSource is resolved to a drawable resource ID in this package and set as the background
 * of the renderer's own view. OnElementChanged adds nothing beyond the base renderer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AWindowManagerLayoutParams = Android.Views.WindowManagerLayoutParams;
using FenviLix.Droid;
using Android.Graphics.Drawables;
using System.ComponentModel;
using static Xamarin.Forms.Platform.Android.ResourceManager;

[assembly: ExportRenderer(typeof(XStackLayout), typeof(XStackLayoutRenderer))]
namespace FenviLix.Droid
{
    public class XStackLayoutRenderer : VisualElementRenderer<StackLayout>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The background is applied once, at attachment. A null BackgroundSource leaves the
            // default background in place.
            if (e.PropertyName == "Renderer")
            {
                var element = (XStackLayout)this.Element;
                if (element.BackgroundSource != null)
                {
                    var bgFilename = element.BackgroundSource;
                    var resID = this.Context.Resources.GetIdentifier(bgFilename, "drawable", this.Context.PackageName);
                    // The renderer view itself takes the background, because a
                    // VisualElementRenderer for a layout has no separate native Control.
                    this.SetBackgroundResource(resID);
                }

            }
        }
    }
}
