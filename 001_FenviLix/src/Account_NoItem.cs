/*
 * Shows a single fixed message row for when no account statement entries exist.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class Account_NoItem: ViewCell{
		public Account_NoItem(){
			View = new Label{
				Text = "No Account Statement found!"
			};
		}
	}
}
