/*
 * Top bar for pages shown modally: a back icon, an orange title and a cart icon in a coloured
 * grid, with a shadow image underneath. Tapping back pops the current modal page. Tapping the cart
 * opens OrderCartPage modally if Values.isParentSisterLoaded is true, and otherwise shows a wait
 * toast. The image and label fields are public, so the owning page can reach them.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class PageToolbar : ContentView
	{
        public Image imgBack;
        public Image imgRefresh;
   		public Label lblTitle;
		string _title;
        public Image imgViewCart;
		/// <summary>
		/// Title only stores text. lblTitle takes its text once, from the constructor argument, and
		/// setting Title later does not change the label.
		/// </summary>
		public string Title {
			get 
			{ return _title;
			}
			set
			{ _title = value;
			}
		}

		public PageToolbar(string title = "FenviLix")
		{
			_title = string.Empty;
			_title = title;
			imgBack=new Image{ Source=ImageSource.FromFile("back.png"),WidthRequest = 25,HeightRequest = 25};
			lblTitle= new Label {Text = _title, TextColor=Colors.orange,XAlign = TextAlignment.Start,YAlign=TextAlignment.Center};
			imgRefresh=new Image{ Source="refresh.png", WidthRequest = 25, HeightRequest = 25};

			imgViewCart=new Image{ Source="cart_icon.png", WidthRequest = 25,HeightRequest = 25};

			var titleLayoutContainer=new ContentView
			{
				Padding = new Thickness(20, 0, 0, 0),
				Content = lblTitle,
			};


			// Column 1 is Auto, so it sizes to the title's width. The Star columns split the
			// remaining width equally between them.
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

			titleLayout.Children.Add(imgBack, 0, 0);
			titleLayout.Children.Add(titleLayoutContainer,1,0);
			titleLayout.Children.Add(imgViewCart,2,0);



			var shadowImage = new Image {Source = "actionbar_shadow.png"};

			// Spacing 0 keeps the shadow image directly against the bottom edge of the bar.
			this.Content = new StackLayout 
			{ 
				Spacing=0,
				Children = {
					titleLayout,
					shadowImage
				}
			};

            #region "backclick"
            imgBack.GestureRecognizers.Add(new TapGestureRecognizer(sender =>{
                this.Navigation.PopModalAsync();
            }));
            #endregion

            #region "view cart click"
            var longPressGestureRecognizer = new TapGestureRecognizer();
            longPressGestureRecognizer.Tapped += (sender, e) =>
            {
                // The flag is checked on every tap, so the cart opens as soon as it turns true.
                // 2000 is passed to DialogService.Toast as the toast's duration.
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
