/*
 * Lets an XImage show a drawable chosen by name. When the renderer is attached, the ImageSource
 * string is resolved to a drawable resource ID and set on the native image view.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using FenviLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Xamarin.Forms.Platform.Android.ResourceManager;

[assembly: ExportRenderer(typeof(XImage), typeof(XImageRenderer))]
namespace FenviLix.Droid
{
    public class XImageRenderer:ImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

        }
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only the Renderer change, raised on attachment, is handled here; every other
            // property change goes through the base renderer alone.
            if (e.PropertyName == "Renderer")
            {
                var element = (XImage)this.Element;
                if (element.ImageSource != null)
                {
                    var bgFilename = element.ImageSource;
                    // The lookup is by resource name among this package's drawables, so the string
                    // must be a name without a file extension.
                    var resID = this.Context.Resources.GetIdentifier(bgFilename, "drawable", this.Context.PackageName);
                    Control.SetImageResource(resID);
                }

            }
        }
    }
}
