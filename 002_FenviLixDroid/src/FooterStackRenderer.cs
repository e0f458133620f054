/*
 * Gives every FooterStack on Android the rounded_border drawable as its background. The drawable
 * is applied each time the renderer receives an element.
 */
using Android.Content;
using FenviLix;
using FenviLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FooterStack), typeof(FooterStackRenderer))]
namespace FenviLix.Droid
{
    public class FooterStackRenderer : VisualElementRenderer<StackLayout>
    {
        
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            // The background goes on the renderer's own view, which hosts the stack's children.
            SetBackgroundResource(Resource.Drawable.rounded_border);

        }
    }
}
