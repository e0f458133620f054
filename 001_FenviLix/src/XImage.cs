/*
 * An Image with an extra ImageSource string, held as a plain property separate from the inherited
 * Source.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class XImage : Image
    {
        public XImage()
            : base()
        {
        }

        public string ImageSource { get; set; }
    }
}
