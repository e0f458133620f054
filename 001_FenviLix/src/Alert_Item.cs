/*
 * Builds a list row that shows a bound icon and message side by side, each value passed through
 * its converter, inside a vertical FooterStack.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class Alert_Item:ViewCell
	{
		public Alert_Item ()
		{

			var imgIcon  =	new Image ();
			imgIcon.SetBinding (Image.SourceProperty, "IconName",BindingMode.Default,new stringToIconConverter());

			var lblItemTitle = new Label{FontSize=Values.MediumFont };
			// Text binds to the lowercase "message" property but color binds to "MsgColor", so the
			// bound item must expose both names exactly.
			lblItemTitle.SetBinding(Label.TextProperty,new Binding("message"));
			lblItemTitle.SetBinding (Label.TextColorProperty, "MsgColor",BindingMode.Default,new stringToColorConverter());

			var adStackHeader = new StackLayout { Padding = new Thickness (20, 10), Orientation = StackOrientation.Horizontal, Children = { imgIcon, lblItemTitle } };

			View = new FooterStack {  
				Orientation = StackOrientation.Vertical,
				Children = { adStackHeader}};
		}
	}
}
