/*
 * Renders an XButton as a flat native button with left-aligned, uncapitalised text, and applies a
 * background and left and right icons named by strings on the element. The fixed styling happens
 * whenever the element changes. The resource lookups wait for a property change named "Renderer",
 * at which point the element is cast to XButton. Each icon is merged into the button's existing
 * compound drawables, so setting one side keeps the other sides.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using FenviLix;
using FenviLix.Droid;
using Android.Widget;

namespace FenviLix.Droid
{
    public class XButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                this.Control.Elevation = 0;
            }

            // The 16 is in pixels and sets the gap between an icon and the text.
            this.Control.Gravity = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.Left;
            this.Control.CompoundDrawablePadding = 16;
            this.Control.SetAllCaps(false);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Here the element must be an XButton, because any other Button type fails the cast.
            if (e.PropertyName == "Renderer")
            {
                XButton button = (XButton)this.Element;

                if (button.BackgroundSource != null)
                {
                    string fileName = button.BackgroundSource;
                    // GetIdentifier takes the drawable name without an extension and returns 0
                    // when no drawable of that name exists in this package.
                    // SetBackgroundResource(0) clears the background.
                    var resID = this.Context.Resources.GetIdentifier(fileName, "drawable", this.Context.PackageName);
                    Control.SetBackgroundResource(resID);
                }

                if (button.LeftIconSource != null)
                {
                    string fileName = button.LeftIconSource;
                    var drawable = Xamarin.Forms.Platform.Android.ResourceManager.GetDrawable(this.Resources, fileName);
                    // The array order is left, top, right, bottom. The left icon replaces slot 0
                    // and keeps the other three slots.
                    var existingDrawable = Control.GetCompoundDrawables();
                    Control.SetCompoundDrawablesWithIntrinsicBounds(drawable, existingDrawable[1], existingDrawable[2], existingDrawable[3]);
                }

                if (button.RightIconSource != null)
                {
                    string fileName = button.RightIconSource;
                    var drawable = Xamarin.Forms.Platform.Android.ResourceManager.GetDrawable(this.Resources, fileName);
                    // This reads the drawables again after any left-icon change, so setting both
                    // icons keeps the new left icon.
                    var existingDrawable = Control.GetCompoundDrawables();
                    Control.SetCompoundDrawablesWithIntrinsicBounds(existingDrawable[0], existingDrawable[1], drawable, existingDrawable[3]);
                }
            }
        }
    }
}
