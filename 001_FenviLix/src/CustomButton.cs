/*
 * A Button that carries an extra BackgroundDrawable string, held as a plain property that raises
 * no change notification.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class CustomButton : Button
    {
        public CustomButton()
            : base()
        {
        }

        public string BackgroundDrawable { get; set; }
    }
}
