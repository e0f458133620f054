using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using FenviLix;

[assembly: ExportRenderer(typeof(MyStack), typeof(MyStackRenderer))]
namespace FenviLix.Droid
{
    // MyStackRenderer class is currently written for the header of each order page
    public class MyStackRenderer : VisualElementRenderer<StackLayout>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            SetBackgroundResource(Resource.Drawable.orderboardingheader);
        }
    }
}
