/*
 * Screen for accepting the terms: a web view with a link to a local terms page, a row that toggles
 * an accept checkmark, and an accept button. flag_accept holds the checkmark state. The accept
 * button goes on only when flag_accept is true: it sets the launch flag through ILoginInterface
 * and replaces MainPage with a navigation stack rooted at frmLogin. Otherwise it shows a toast
 * asking the user to accept.
 */
using System;

using Xamarin.Forms;

namespace FenviLix
{
	/// <summary>
	/// Adds no members; it is a WebView under its own type name.
	/// </summary>
	public class BaseUrlWebView:WebView
	{
		public BaseUrlWebView ()
		{
		}
	}

	public class TermsAndConditions : ContentPage
	{
		bool flag_accept;
		public TermsAndConditions()
		{


			// BaseUrl comes from the IBaseUrl dependency service, so the relative link
			// TermsAndConditions.html is resolved against that base location.
			var webView = new BaseUrlWebView {
				Source = new HtmlWebViewSource { 
					Html = @"<html>
                <head>
                </head>
                <body>
                <center><br><br><br><br><br>
                <p><a href=""TermsAndConditions.html"">Terms and Condition</a></p>
                </center>                
                </body>
                </html>" ,
				    BaseUrl = DependencyService.Get<IBaseUrl>(DependencyFetchTarget.GlobalInstance).Get()
                },
				VerticalOptions = LayoutOptions.FillAndExpand 
			};


			var imgAccept = new Image{ 
				Source = "unmark.png", HorizontalOptions = LayoutOptions.Start ,
				WidthRequest = 20,
				HeightRequest = 20,
			};


			var labelText = new Label {
				Text = "I accept Terms and Conditions",
				FontSize = Values.SmallFont,
			};

			var acceptLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness (30, 0, 0, 0),
				Children = {
					imgAccept,
					labelText
				}
			};

			var imgAcceptButton = new Image{ 
				Source = "accept.png", HorizontalOptions = LayoutOptions.Center,
				WidthRequest = Values.screen_width/3,
			};

			var layout=new StackLayout()
			{
				Children=
				{
					webView,
					acceptLayout,
					imgAcceptButton
,
					new BoxView {
						BackgroundColor = Color.Transparent,
						HeightRequest = Values.BottomMargin
					}
				}
			};

			this.Content = layout;

			// A tap anywhere in the row, on the icon or the label, flips flag_accept and swaps the
			// checkmark image to match.
			var acceptLayoutTapGesture = new TapGestureRecognizer ();
			acceptLayoutTapGesture.Tapped += (object sender, EventArgs e) => {
				if (!flag_accept) {
					imgAccept.Source = ImageSource.FromFile ("mark.png");
					flag_accept = true;
				} else {
					imgAccept.Source = ImageSource.FromFile ("unmark.png");
					flag_accept = false;
				}
			};
			acceptLayout.GestureRecognizers.Add (acceptLayoutTapGesture);

			var imgAcceptTapGesture = new TapGestureRecognizer ();
			imgAcceptTapGesture.Tapped += async (object sender, EventArgs e) => {
				try{
					// Any exception from the press animation is caught, so the flag check below
					// still runs.
					await imgAcceptButton.ScaleTo(0.8, 150, Easing.Linear);
					await imgAcceptButton.ScaleTo(1.0, 50, Easing.BounceIn);
				}catch(Exception){
				}
				if (flag_accept) {
					DependencyService.Get<ILoginInterface> (DependencyFetchTarget.GlobalInstance).setLaunchFlag ();
					// Replacing MainPage drops this page, so there is no back navigation to it.
					Application.Current.MainPage = new NavigationPage (new frmLogin ());
				} else {
					DialogService.Toast ("Please accept terms and conditions", 2000);
				}


			};
			imgAcceptButton.GestureRecognizers.Add (imgAcceptTapGesture);

		}

	}
}
