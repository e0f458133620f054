/*
 * Lists the debit notes passed in, under a toolbar showing the given title and a three-column
 * header for number, date and amount. Each row is drawn by DebitNotes_Item. Tapping a row opens
 * DebitNoteDetail for that note as a modal page. The page never reloads data: it shows exactly the
 * list object handed to the constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix
{
	public class DebitNoteItemsPage : ContentPage
	{
		public DebitNoteItemsPage (List<DebitNote> data, string title = "")
		{
			var itemsToolBar = new PageToolbar (title);
			var lblDebitNote = new Label{ Text = "DN No.", Style = Styles.headerText };
			var lblNoteDate = new Label{ Text = "DN Date.", Style = Styles.headerText };
			var lblAmount = new Label{ Text = "Amount", Style = Styles.headerText };

			var itemTitlesStack = new Grid{
				BackgroundColor = Colors.titleBG,
				RowDefinitions = { 
					new RowDefinition{ Height = 20 },
				},
			};
			itemTitlesStack.Children.Add (lblDebitNote, 0, 0);
			itemTitlesStack.Children.Add (lblNoteDate, 1, 0);
			itemTitlesStack.Children.Add (lblAmount, 2, 0);

			var StackItemHeader = new StackLayout { Padding = new Thickness (0, 0, 0, 4), BackgroundColor = Color.White, Orientation = StackOrientation.Vertical, Children = { itemTitlesStack } };

			// ItemsSource is set once from the constructor argument. HasUnevenRows lets each
			// DebitNotes_Item cell take the height of its content.
			var lstItems = new ListView {SeparatorVisibility = SeparatorVisibility.None, ItemTemplate = new DataTemplate (typeof(DebitNotes_Item)), ItemsSource = data, HasUnevenRows = true };

			// The transparent BoxView at the end reserves Values.BottomMargin of empty height
			// below the list.
			Content = new StackLayout {
				Children = {
					itemsToolBar, StackItemHeader, lstItems,
					new BoxView {
						Color = Color.Transparent,
						HeightRequest = Values.BottomMargin
					}
				}
			};
			this.BackgroundImage = "dashboard_bg.png";

			// Anything tapped that is not a DebitNote is ignored. PushModalAsync is not awaited,
			// so the handler returns before the detail page appears.
			lstItems.ItemTapped += (sender, e) => 
			{
				var item = e.Item as DebitNote;
				if (item == null)
					return;

				var body=new DebitNoteDetail(item);
				Navigation.PushModalAsync(body);
			};
		}
		/// <summary>
		/// Holds the same steps as the ItemTapped lambda above: cast, ignore non-DebitNote items,
		/// and push a modal DebitNoteDetail.
		/// </summary>
		void OnNotePopupTapped (object sender, ItemTappedEventArgs e)
		{
			var item = e.Item as DebitNote;
			if (item == null)
				return;

			var body=new DebitNoteDetail(item);
			Navigation.PushModalAsync(body);
		}


	}
}
