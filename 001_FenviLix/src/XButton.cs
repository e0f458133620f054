/*
 * A Button that carries background, left icon and right icon source strings, held as plain
 * properties without change notification.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class XButton : Button
    {
        public XButton()
            : base()
        {
        }

        public string BackgroundSource { get; set; }
        public string LeftIconSource { get; set; }
        public string RightIconSource { get; set; }
    }
}
