/*
 * Shows a report area that switches between an order view and an account view, with a footer of
 * two image tabs below it. The constructor builds the layout before it wires the taps, because the
 * handlers use the images and the container. Tapping a tab puts the matching report into the
 * container's first slot. It also swaps the tab images and shows a toast if that report's error
 * flag is set. Finally it records the active report in Values.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class viewReport : ContentView
	{
		Image imgAccount,
		      imgOrder;

		StackLayout mainContainer; 

		/// <summary>
		/// Static, so every viewReport shares these two views, and constructing another viewReport
		/// replaces them.
		/// </summary>
		static viewReportOrder _order;
		static viewAccountStatement _account;

		public viewReport ()
		{
			SetupUserInterface ();
			SetupEventHandlers ();
		}

		/// <summary>
		/// Returns null until a viewReport has been constructed, because only CreatePages assigns
		/// the backing field.
		/// </summary>
		public static viewReportOrder Orders {
			get {
				return _order;
			}
		}

		public static viewAccountStatement Accounts {
			get {
				return _account;
			}
		}

		void CreatePages ()
		{
			_order = new viewReportOrder (false);
			_account = new viewAccountStatement ();
		}

		void SetupUserInterface ()
		{
			// Each tab gets half the screen width; for example, a width of 360 gives 180 per tab.
			var halfScreenWidth = Values.screen_width / 2d;

			imgOrder = new Image { Source = ImageSource.FromFile ("order_statement_ontouch.png"), WidthRequest = halfScreenWidth };
			imgAccount = new Image { Source = ImageSource.FromFile ("account_statement.png"), WidthRequest = halfScreenWidth };

			var footer = new FooterStack {
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.End,
				HeightRequest = 60,
				Children = {
					imgOrder,
					new Image { Source = ImageSource.FromFile("divider.png")},
					imgAccount
				}
			};

			// This must run before mainContainer is built, because Orders is read as its first
			// child, which makes the order view the initial report.
			CreatePages ();

			mainContainer = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					Orders,
					footer,
					new BoxView { Color = Color.Transparent, HeightRequest = Values.BottomMargin }
				}, Padding = new Thickness (Values.padding, 0)
			};

			Content = mainContainer;
		}

		void SetupEventHandlers ()
		{
			var orderTapRecognizer = new TapGestureRecognizer ();
			orderTapRecognizer.Tapped += (sender, e) => {
				imgAccount.Source = ImageSource.FromFile ("account_statement.png");
				imgOrder.Source = ImageSource.FromFile ("order_statement_ontouch.png");

				
				// Index 0 is always the report slot, while the footer and spacer stay at 1 and 2,
				// so this swaps only the report.
				mainContainer.Children.RemoveAt(0);
				mainContainer.Children.Insert(0, Orders);

				if(Values.order_error)
				{
					DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
				}

				Values.ActiveReport = Values.Reports.Orders;
			};

			imgOrder.GestureRecognizers.Add(orderTapRecognizer);

			var accountTapRecognizer = new TapGestureRecognizer ();
			accountTapRecognizer.Tapped += (sender, e) => {
				imgOrder.Source = ImageSource.FromFile ("order_statement.png");
				imgAccount.Source = ImageSource.FromFile ("account_statement_ontouch.png");


				mainContainer.Children.RemoveAt(0);
				mainContainer.Children.Insert(0, Accounts);

				if(Values.account_error)
				{
					DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
				}

				Values.ActiveReport = Values.Reports.Accounts;
			};

			imgAccount.GestureRecognizers.Add (accountTapRecognizer);
		
		}
	}
}
