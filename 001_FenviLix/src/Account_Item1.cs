/*
 * Shows one row with a description bound to Doc_Desc and a count bound to Count. The two labels
 * sit side by side in a horizontal footer stack.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class Account_Item1: ViewCell{
		public Account_Item1(){
			Label lblDesc = new Label{
				Text="..",
				Style = Styles.TextStyle
			};
			lblDesc.SetBinding (Label.TextProperty, "Doc_Desc");


			Label lblCount = new Label{
				Text="..",
				Style = Styles.ValueStyle
			};
			lblCount.SetBinding (Label.TextProperty, "Count");

			FooterStack stack = new FooterStack{
				Padding =new Thickness(5,8),
				Orientation = StackOrientation.Horizontal,
				Children = {
					lblDesc, 
					lblCount
				}
			};
			View = stack;
		}
	}
}
