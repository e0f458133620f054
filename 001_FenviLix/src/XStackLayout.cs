/*
 * A StackLayout that carries a BackgroundSource string as a plain, non-bindable property.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class XStackLayout : StackLayout
    {
        public XStackLayout()
            : base()
        {
        }

        public string BackgroundSource { get; set; }
    }
}
