/*
 * Builds a page that lists account documents under a fixed column header. The caller's list is
 * reversed and then bound to a list view whose rows come from AccountDetail_Item. The header grid
 * and the row grid both use three unsized columns, so the column titles line up over the row
 * values.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace FenviLix
{
	public class AccountDetailPage: BasePage{

		PageToolbar toolbar;
		public AccountDetailPage(List<Account> data, string title)
		{
			// List.Reverse reorders the caller's own list in place, so the caller sees the
			// reversed order afterwards, and building a second page from the same list flips it
			// back.
			data.Reverse ();
			Title = title;
			toolbar = new PageToolbar (Title);
			BackgroundImage = "dashboard_bg.png";

			Style subHeaderStyle = new Style (typeof(Label)) {
				Setters = {
					new Setter {Property = Label.FontSizeProperty, Value = Values.SmallFont},
					new Setter {Property = Label.XAlignProperty, Value = TextAlignment.Center},
					new Setter {Property = Label.TextColorProperty, Value = Color.White}
				}
			};
			Label lblDate = new Label{
				Text = "Date",
				Style = subHeaderStyle
			};

			Label lblNo = new Label{
				Text = "Doc Number",
				Style = subHeaderStyle
			};

			Label lblAmt = new Label{
				Text = "Amount",
				Style = subHeaderStyle,
				XAlign = TextAlignment.End
			};
			// No column definitions are given, so adding labels to columns 0 to 2 creates three
			// equal columns, the same as in AccountDetail_Item.
			Grid grid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = 20}
				}
			};
			grid.Children.Add (lblDate,0,0);
			grid.Children.Add (lblNo,1,0);
			grid.Children.Add (lblAmt,2,0);

			StackLayout stackHeader = new StackLayout {
				BackgroundColor = Colors.titleBG,
				Padding = new Thickness(15,2),
				Children ={grid}
			};

			ListView listView = new ListView{
				ItemsSource = data,
				ItemTemplate = new DataTemplate(typeof(AccountDetail_Item)),
				SeparatorVisibility = SeparatorVisibility.None,
				HasUnevenRows = true
			};
			StackLayout stack = new StackLayout (); 
			stack.Children.Add (toolbar);
			stack.Children.Add (stackHeader);
			stack.Children.Add (listView);
			// The transparent box reserves Values.BottomMargin of empty space below the list.
			stack.Children.Add (new BoxView{
				Color = Color.Transparent,
				HeightRequest = Values.BottomMargin
			});

			Content = stack;

			BackgroundImage = "dashboard_bg.png";

		}
	}
}
