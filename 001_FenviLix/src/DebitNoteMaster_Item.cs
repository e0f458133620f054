/*
 * List cell for one debit-note group, bound to the ReasonCode, DocCount and Amount properties of
 * the row's binding context, laid out side by side.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class DebitNoteMaster_Item : ViewCell
	{
		/// <summary>
		/// Column widths are shares of the screen width out of 6: reason 3, count 1, amount 2. For
		/// example, a width of 360 gives 180, 60 and 120.
		/// </summary>
		int weightSum = 6;
		public DebitNoteMaster_Item ()
		{
			var lblReason = new Label{ WidthRequest = Values.screen_width * 3/weightSum, Style = Styles.orangeText };
			lblReason.SetBinding(Label.TextProperty,"ReasonCode");

			var lblCount = new Label{ WidthRequest = Values.screen_width * 1/weightSum, Style = Styles.bodyText,  XAlign = TextAlignment.Center };
			lblCount.SetBinding(Label.TextProperty,"DocCount");

			var lblAmount = new ValueLabel { WidthRequest = Values.screen_width * 2/weightSum, Style = Styles.bodyText, XAlign = TextAlignment.End};
			lblAmount.SetBinding(Label.TextProperty,"Amount");
			var firstLine = new FooterStack { Orientation = StackOrientation.Horizontal, Padding=new Thickness(15,8),
				Children={ lblReason,lblCount,lblAmount}
			};
			this.View = firstLine; 
		}
	}
}
