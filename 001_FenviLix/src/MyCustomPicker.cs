/*
 * Declares a Picker subclass with an empty constructor that adds nothing to Picker.
 */
using Acr.UserDialogs;
using FenviLix;
using Xamarin.Forms;

namespace FenviLix
{
	public class MyCustomPicker : Picker
	{
        public MyCustomPicker()
		{

		}
	}
}
