/*
 * Gives every MyStack on Android the message_img drawable as the background of its native view.
 * The drawable is set whenever the renderer receives an element.
 */
using FenviLix;
using FenviLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyStack), typeof(MyStackRenderer))]
namespace FenviLix.Droid
{
    public class MyStackRenderer : VisualElementRenderer<StackLayout>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            SetBackgroundResource(Resource.Drawable.message_img);

        }
    }
}
