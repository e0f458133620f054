/*
 * Shows an XImage's picture from a drawable resource whose name is its ImageSource string. The
 * lookup waits for a property change named "Renderer". OnElementChanged only defers to the base
 * image renderer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix;
using FenviLix.Droid;
using Android.Widget;

namespace FenviLix.Droid
{
    public class XImageRenderer : ImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Renderer")
            {
                // Here the element must be an XImage, because a plain Image fails the cast.
                XImage image = (XImage)this.Element;

                if (image.ImageSource != null)
                {
                    string fileName = image.ImageSource;
                    // The name is resolved in this app's package as a drawable, and an unknown
                    // name returns 0.
                    var resID = this.Context.Resources.GetIdentifier(fileName, "drawable", this.Context.PackageName);
                    Control.SetImageResource(resID);
                }
            }
        }
    }
}
