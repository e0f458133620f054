/*
 * Builds the app's top action bar: a menu icon, a title made of two stacked logo images, and
 * refresh, cart and logout icons, with a shadow image underneath. The icon images are public
 * fields, so pages that own the bar can attach their own taps. Only the cart gets a handler here,
 * and it opens the order cart as a modal page.
 */
using Xamarin.Forms;

namespace FenviLix
{
  public class ToolBar: ContentView {
      /// <summary>
      /// These are public fields, not properties, and stay null until SetupUserInterface runs in
      /// the constructor.
      /// </summary>
      public Image imgMenu;
      public Image imgRefresh;
      public Image imgLogout;
      public Image imgViewCart;
	public ToolBar()
	{
		SetupUserInterface ();
		// Handlers are set up after the interface because imgViewCart must already exist when its
		// gesture recognizer is added.
		SetupEventHandlers ();
	}
    void SetupUserInterface()
    {
	imgMenu = new Image{
		Source=ImageSource.FromFile("menu.png"),
		WidthRequest = 25,
		HeightRequest = 25
	};
	
	var lblAppName = new Image{
		Source=ImageSource.FromFile("asian_paint_logo.png"),
		HorizontalOptions = LayoutOptions.Center,
		HeightRequest = 12
	};

      Image imgAppName = new Image
      {
	Source=ImageSource.FromFile("awazlogo.png"),
	HorizontalOptions = LayoutOptions.Center,
	HeightRequest = 18
      };
      StackLayout stackTitle = new StackLayout
      {
	VerticalOptions = LayoutOptions.Center,
	HorizontalOptions = LayoutOptions.Center,
	Orientation = StackOrientation.Vertical,
	Spacing = 1,
	Children = {lblAppName,imgAppName}
      };
	
	imgRefresh = new Image{
		Source=ImageSource.FromFile("refresh.png"),
		WidthRequest = 25,
		HeightRequest = 25
	};

      imgLogout = new Image{
		Source=ImageSource.FromFile("logout.png"),
		WidthRequest = 25,
		HeightRequest = 25
	};

      imgViewCart = new Image
      {
	Source = ImageSource.FromFile("cart_icon.png"),
	WidthRequest = 25,
	HeightRequest = 25
      };
	
	// The four icon columns are Auto and take only their 25-unit icons, while the single Star
	// column gives all the remaining width to the logo stack.
	var actionBar = new Grid{

	RowDefinitions = {
				new RowDefinition{
					Height= new GridLength(1, GridUnitType.Auto)
				}
	          	},
	ColumnDefinitions = {
				   new ColumnDefinition{
					   Width = new GridLength(1, GridUnitType.Auto)
				   },
				   new ColumnDefinition{
					   Width = new GridLength(1, GridUnitType.Star)
				   },
				   new ColumnDefinition{
					   Width = new GridLength(1, GridUnitType.Auto)
				   },
                     new ColumnDefinition{
                         Width = new GridLength(1, GridUnitType.Auto)
                    },
                    new ColumnDefinition{
                         Width = new GridLength(1, GridUnitType.Auto)
                    }
	          	},
			Padding = new Thickness(10),
			BackgroundColor = Colors.actionBarColor
	          };
	

	// Children.Add takes the view, then the column, then the row, so this fills columns 0 to 4 of
	// row 0 from left to right.
	actionBar.Children.Add(imgMenu,0,0);
	actionBar.Children.Add(stackTitle,1,0);
	actionBar.Children.Add(imgRefresh,2,0);
      actionBar.Children.Add(imgViewCart, 3, 0);
      actionBar.Children.Add(imgLogout,4,0);

	Image imgShadow = new Image{
	    Source = ImageSource.FromFile("actionbar_shadow.png")
	};
	
	
    // Spacing 0 puts the shadow image directly under the bar, with no gap.
    StackLayout stack = new StackLayout
    {
	Spacing =0,
	Children = {
		actionBar,
		imgShadow
	}
    };

    Content = stack;
    }
    
    void SetupEventHandlers()
    {

      var imageOptionTapped = new TapGestureRecognizer();
      imageOptionTapped.Tapped+= (sender, e) => 
      {
	// Until Values.isParentSisterLoaded is true, a tap only shows the wait message with a duration
	// of 2000 and returns without opening the cart.
	if(!Values.isParentSisterLoaded)
	{
	  DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000);
	  return;
	}
	// The push is started but not awaited, so the handler returns while the modal page is still
	// opening.
	Navigation.PushModalAsync(new OrderCartPage());
      };
      imgViewCart.GestureRecognizers.Add(imageOptionTapped);

    }
    }
}
