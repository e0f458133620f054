/*
 * Renders one account document as a list row, binding its date, document number and amount into
 * three equal grid columns. These match the header columns of AccountDetailPage.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class AccountDetail_Item: ViewCell{
		public AccountDetail_Item(){

			Style subHeaderStyle = new Style (typeof(Label)) {
				Setters = {
					new Setter {Property = Label.FontSizeProperty, Value = Values.MediumFont},
					new Setter {Property = Label.XAlignProperty, Value = TextAlignment.Center}
				}
			};

			Style dataStyle = new Style (typeof(Label)) {
				Setters = {
					new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
					new Setter{Property=Label.FontSizeProperty, Value=Values.MediumFont},
					new Setter{Property=Label.XAlignProperty, Value=TextAlignment.End},
				}
			};

			Label lblDate = new Label{
				Style = subHeaderStyle
			};
			// The format string turns the DOC_DATE value into day/month/year with two-digit day
			// and month and a four-digit year.
			lblDate.SetBinding (Label.TextProperty, new Binding ("DOC_DATE", stringFormat: "{0:dd/MM/yyyy}"));

			Label lblNo = new Label{
				Style = subHeaderStyle
			};
			lblNo.SetBinding (Label.TextProperty, "DOC_NO");

			// Bold and end alignment come from dataStyle, which sets the amount apart from the
			// centred date and number.
			ValueLabel lblAmt = new ValueLabel{
				Style = dataStyle
			};
			lblAmt.SetBinding (Label.TextProperty, "Amount");

			// The row grid keeps the header's single 20-unit row and its implicit three columns,
			// so each value sits under its title.
			Grid grid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = 20}
				}
			};
			grid.Children.Add (lblDate,0,0);
			grid.Children.Add (lblNo,1,0);
			grid.Children.Add (lblAmt,2,0);

			FooterStack stack = new FooterStack{
				Padding =new Thickness(15,10),
				Orientation = StackOrientation.Vertical,
				Children = {
					grid
				}
			};
			View = stack;

		}
	}
}
