/*
 * Declares eight thin subclasses of Xamarin.Forms controls: a stack layout, a button, three
 * labels, a progress bar, a frame and a switch. Each one adds only an empty constructor to its
 * base control, so the only thing it contributes is a type of its own.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;

namespace FenviLix
{
    public class FooterStack : StackLayout
	{
        public FooterStack()
		{

		}
    }

    public class NavButton : Button
    {
        public NavButton()
        {

        }
    }

    /// <summary>
    /// The class name is used as it stands; it differs from Label only by name.
    /// </summary>
    public class UnderlineLable : Label
    {
        public UnderlineLable()
        {

        }
    }

    public class LinkLabel : Label
    {
        public LinkLabel()
        {

        }
    }

   
	public class CustomProgressBar : ProgressBar
	{
		public CustomProgressBar()
		{
		}
	}

    public class ValueLabel :Label
    {
        public ValueLabel()
        {
        }
    }

   

    public class ContainerFrame : Frame
    {
        public ContainerFrame()
        {
        }

    }

    public class MySwitch : Switch
    {
        public MySwitch()
        {

        }
    }
}
