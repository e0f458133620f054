/*
 * Styles every XButton's native button as flat, left-aligned and mixed-case. Once the renderer is
 * attached, it loads the background and the left and right icons from drawable resources named by
 * the BackgroundSource, LeftIconSource and RightIconSource strings. Setup happens in two steps:
 * OnElementChanged fixes the look, then the Renderer property change applies the resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FenviLix.Droid;
using ButtonRenderer = Xamarin.Forms.Platform.Android.ButtonRenderer;
using FenviLix;
using System.ComponentModel;
using Android.Graphics.Drawables;
using ColorDrawable = Android.Graphics.Drawables.ColorDrawable;
using Drawablee = Android.Graphics.Drawables.Drawable;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Content;
using Android.Graphics;
using Android.Widget;

[assembly: ExportRenderer(typeof(XButton), typeof(XButtonRenderer))]
namespace FenviLix.Droid
{
    public class XButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
   
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                Control.Elevation = (0);
            }

            // Content sits at the left edge, centered vertically, and CompoundDrawablePadding puts
            // 16 px between an icon and the text.
            Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            Control.CompoundDrawablePadding = 16;
            // Text keeps the case it was given instead of being upper-cased.
            Control.SetAllCaps(false);

        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The Renderer property changes when this renderer is attached, so the named resources
            // are read at that point. Later changes to the source strings are not handled here.
            if (e.PropertyName == "Renderer")
            {
                var element = (XButton)this.Element;
                if (element.BackgroundSource != null)
                {
                    var bgFilename = element.BackgroundSource;
                    // GetIdentifier looks the name up among this package's drawables; for example
                    // "btn_bg" finds R.drawable.btn_bg. An unknown name yields 0, and a background
                    // resource of 0 clears the background.
                    var resID = this.Context.Resources.GetIdentifier(bgFilename, "drawable", this.Context.PackageName);
                    this.Control.SetBackgroundResource(resID);
                }
                if (element.LeftIconSource != null)
                {
                    var leftImage = element.LeftIconSource;
                    var drawableleft = ResourceManager.GetDrawable(Resources, leftImage);

                    // GetCompoundDrawables returns left, top, right and bottom. Passing slots 1 to
                    // 3 back keeps the existing top, right and bottom drawables.
                    var drawable = Control.GetCompoundDrawables();
                    Control.SetCompoundDrawablesWithIntrinsicBounds(drawableleft, drawable[1], drawable[2], drawable[3]);
                }
                if (element.RightIconSource != null)
                {
                    var rightImage = element.RightIconSource;
                    var drawableRight = ResourceManager.GetDrawable(Resources, rightImage);
                    // The array is read again here, so a left icon set in the block above is kept.
                    var drawable = Control.GetCompoundDrawables();
                    Control.SetCompoundDrawablesWithIntrinsicBounds(drawable[0], drawable[1], drawableRight, drawable[3]);
                }
            }
        }
    }
}
