/*
 * Renders one account entry as a horizontal row of document number, description, type and amount.
 * Each label's width is a fraction of the screen width, matching the column titles in HeaderCell.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class OverallDetail_Item: ViewCell{
		public OverallDetail_Item(){

			// One style gives black small text to all four values in the row.
			Style statementItemStyle = new Style (typeof(Label)) {
				Setters = {
					new Setter{
						Property = Label.TextColorProperty,
						Value = Color.Black
					},
					new Setter
					{
						Property =Label.FontSizeProperty,
						Value=Values.SmallFont
					}

				}
			};

			// The widths 3/8, 3/8, 1/8 and 1/8 must stay equal to those in HeaderCell, or the
			// values drift out from under their titles.
			Label lblDocNo = new Label {
				Style = statementItemStyle,
				WidthRequest = (Values.screen_width * 3)/8
			};
			lblDocNo.SetBinding(Label.TextProperty, "DOC_NO");


			Label lblDocDesc = new Label {
				Style = statementItemStyle,
				WidthRequest = (Values.screen_width * 3)/8
			};
			lblDocDesc.SetBinding(Label.TextProperty, "DOC_DESC");


			Label lblType = new Label {
				Style = statementItemStyle,
				WidthRequest = (Values.screen_width* 1)/8
			};
			lblType.SetBinding(Label.TextProperty, "TYPE");

			Label lblAmt = new Label {
				Style = statementItemStyle,
				WidthRequest = (Values.screen_width* 1)/8,
				XAlign = TextAlignment.End
			};
			// Only the amount is end-aligned, so amounts line up on the right edge of their
			// column.
			lblAmt.SetBinding(Label.TextProperty, "Amount");

			// The padding of 5 is less than the (5,0) padding of HeaderCell's strip, so the header
			// and the rows are not inset the same way vertically.
			FooterStack stack = new FooterStack{
				Padding = 5,
				Orientation = StackOrientation.Horizontal,
				Children = {
					lblDocNo,
					lblDocDesc,
					lblType,
					lblAmt
				}
			};
			View = stack;
		}
	}
}
