/*
 * Top bar for report pages: a menu icon, an orange title, a refresh icon and a cart icon, one per
 * grid column, above a shadow image. Tapping the menu sets IsPresented on frmMain.Instance.
 * Tapping the cart pushes OrderCartPage modally once Values.isParentSisterLoaded is true, and
 * otherwise shows a wait toast. imgRefresh has no tap handler here, and because it is public a
 * page can attach one.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class ReportToolBar : ContentView
	{

		public Image imgNav;
		public Image imgRefresh;
		public Label lblTitle;
		string _reportTitle;
		public Image imgViewCart;

		public ReportToolBar(string title="FenviLix")
		{
			_reportTitle = string.Empty;
			_reportTitle = title;
			imgNav=new Image{ Source="menu.png",WidthRequest = 25, HeightRequest = 25};
			lblTitle= new Label {Text = _reportTitle, TextColor=Colors.orange,XAlign = TextAlignment.Start,YAlign=TextAlignment.Center};
			imgRefresh=new Image{ Source="refresh.png", WidthRequest = 25, HeightRequest = 25};
			imgViewCart=new Image{ Source="cart_icon.png", WidthRequest = 25, HeightRequest = 25};

			var titleLayoutContainer=new ContentView
			{
				Padding = new Thickness(20, 0, 0, 0),
				Content = lblTitle,
			};


			// Only column 1 is Auto and fits the title. The three Star columns share the rest
			// equally, so the three icons get the same width.
			var titleLayout = new Grid
			{
				RowDefinitions =
				{ 
					new RowDefinition { Height=  new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width=new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) }

				},
				Padding = new Thickness(10),
				BackgroundColor =Colors.actionBarColor,

			};

			titleLayout.Children.Add(imgNav, 0, 0);
			titleLayout.Children.Add(titleLayoutContainer,1,0);
			titleLayout.Children.Add(imgRefresh,2,0);
			titleLayout.Children.Add(imgViewCart,3,0);




			var shadowImage = new Image {Source = "actionbar_shadow.png"};

			this.Content = new StackLayout 
			{ 
				Spacing=0,
				Children = {
					titleLayout,
					shadowImage
				}
			};

			#region "nav click"
			imgNav.GestureRecognizers.Add(new TapGestureRecognizer(sender =>{
				frmMain.Instance.IsPresented = true;
			}));
			#endregion

			#region "view cart click"
			var longPressGestureRecognizer = new TapGestureRecognizer();
            longPressGestureRecognizer.Tapped += (sender, e) =>
            {
                // While the flag is false, tapping the cart only shows the toast for the duration
                // 2000 and nothing is pushed.
                if (!Values.isParentSisterLoaded)
                {
                    DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000);
                    return;
                }
              
				this.Navigation.PushModalAsync(new OrderCartPage());
            };
			imgViewCart.GestureRecognizers.Add(longPressGestureRecognizer);
            #endregion
		}
	}
}
