/*
 * Registers an Android renderer for FooterStack layouts that sets the native view's background to
 * the buttonFooter drawable resource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using FenviLix;

[assembly: ExportRenderer(typeof(FooterStack), typeof(FooterStackRenderer))]
namespace FenviLix.Droid
{
    public class FooterStackRenderer : VisualElementRenderer<StackLayout>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            // This runs on every element change, including when the element is detached and
            // e.NewElement is null.
            SetBackgroundResource(Resource.Drawable.buttonFooter);
        }
    }
}
