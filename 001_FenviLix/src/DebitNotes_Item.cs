/*
 * List cell for one debit note in DebitNoteItemsPage, showing GST_INV_NO, BILLDATE and NETVALUE in
 * three equal columns.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class DebitNotes_Item : ViewCell
	{
		static double horizontal_center_point;
		public DebitNotes_Item ()
		{
			// Each column is a third of the screen width less 10. For example, a width of 360
			// gives 110, with padding of 15 on each side of the row.
			double width = Values.screen_width / 3 - 10;

			var lblDebitNote = new Label{ WidthRequest =width, Style = Styles.orangeText };
			lblDebitNote.SetBinding(Label.TextProperty,"GST_INV_NO");

			var lblNoteDate = new Label{ WidthRequest = width, Style = Styles.bodyText,  XAlign = TextAlignment.Center };
			// This column uses a fixed dd/MM/yyyy pattern rather than Values.DateFormat.
			lblNoteDate.SetBinding(Label.TextProperty,new Binding("BILLDATE", stringFormat:"{0:dd/MM/yyyy}"));

			var lblAmount = new ValueLabel { WidthRequest = width, Style = Styles.bodyText, XAlign = TextAlignment.End};
			lblAmount.SetBinding(Label.TextProperty,"NETVALUE");
			var firstLine = new FooterStack { Orientation = StackOrientation.Horizontal, Padding=new Thickness(15,8),
				Children={ lblDebitNote,lblNoteDate,lblAmount}
			};
			this.View = firstLine; 
		}
		static double margin = 2;
		static double padding = 5;
	}
}
