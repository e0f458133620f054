/*
 * Gives an XStackLayout a background drawable named by its BackgroundSource string. The lookup
 * runs when a property change named "Renderer" arrives and resolves the name among this app
 * package's drawables.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix;
using FenviLix.Droid;
using Android.Widget;

namespace FenviLix.Droid
{
    public class XStackLayoutRenderer : VisualElementRenderer<StackLayout>
    {

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Renderer")
            {
                // Here the element must be an XStackLayout, because a plain StackLayout fails the
                // cast.
                XStackLayout stack = (XStackLayout)this.Element;

                if (stack.BackgroundSource != null)
                {
                    string fileName = stack.BackgroundSource;
                    var resID = this.Context.Resources.GetIdentifier(fileName, "drawable", this.Context.PackageName);
                    // The background is set on this renderer itself, because VisualElementRenderer
                    // is the Android view that displays the layout. An id of 0 from an unknown
                    // name clears the background.
                    this.SetBackgroundResource(resID);
                }
            }
        }
    }
}
