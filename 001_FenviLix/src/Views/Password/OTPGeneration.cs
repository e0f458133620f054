/*
 * Builds a two-stage password reset page in code. Stage one takes a dealer code and mobile number.
 * Its Generate OTP handler validates them, pads the dealer code to ten characters and calls
 * ResetPasswordServices.checkDealer; on success it swaps the stage-one layouts for the OTP and
 * password layouts. Stage two checks the OTP and that both passwords match, then calls
 * resetPassword with the dealerCode field saved in stage one. On success it pops the page. The
 * reset step depends on that field being set by an earlier successful Generate OTP click.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using FenviLix.Models.Password;
using FenviLix.Services;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Views.Password
{
	class OTPGeneration : BasePage
	{
		private Entry userID, contactNo, emailID, password, confPwd,OTP;
		private Button submit, clear,changePwd,cancel, checkOTP;
		private Label lblUserID, lblContactNo,lblEmailID, lblPwd, lblConfPwd,lblOTP;
		private StackLayout buttonStack, mainStack, resetStack,resetButton, containerStack;
		private Grid entryGrid;
		private ReportToolBar toolbar;
		private bool firstTime = true;
		/// <summary>
		/// Holds the normalized ten-character dealer code written by the submit handler and read by
		/// the changePwd handler.
		/// </summary>
		String dealerCode;

		/// <summary>
		/// setupUserInterface must run before setupEventHandlers, because the handlers attach to
		/// buttons that only exist once the interface is built.
		/// </summary>
		public OTPGeneration()
		{
			Title = "Password Change/Reset";
			toolbar = new ReportToolBar(Title);
			setupUserInterface();
			setupEventHandlers();
		}

		public void setupUserInterface()
		{
			// Keyboard.Numeric only chooses the soft keyboard. Digits are not enforced, and the
			// submit handler checks length alone.
			userID = new Entry { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0 };

			contactNo = new Entry { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0 };

			emailID = new Entry { Keyboard = Keyboard.Email, HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0,Text="" };
			password = new Entry {IsPassword = true, HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0, Text = ""};
			// Like password, this entry masks its text.
			confPwd = new Entry { IsPassword = true, HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0, Text = ""};
			OTP = new Entry { Keyboard=Keyboard.Numeric,HorizontalOptions = LayoutOptions.FillAndExpand, MinimumWidthRequest = Values.screen_width * 0, Text = "" };

			checkOTP = new Button {Text = "Check", BackgroundColor = Color.FromHex("59D248"),
						 HorizontalOptions = LayoutOptions.End, WidthRequest = 30};


			lblUserID = new Label { Text = "Dealer Code *" }; lblUserID.Style = Styles.OTPTextStyle;

			lblContactNo = new Label { Text = "Mobile Number*" }; lblContactNo.Style = Styles.OTPTextStyle;

			lblEmailID = new Label { Text = "Email ID" }; lblEmailID.Style = Styles.OTPTextStyle;

			lblPwd = new Label { Text = "Enter Password *" }; lblPwd.Style = Styles.OTPTextStyle; 

			lblConfPwd = new Label { Text = "Re-Enter Password *" }; lblConfPwd.Style = Styles.OTPTextStyle;

			lblOTP = new Label { Text = "Enter OTP *" }; lblOTP.Style = Styles.OTPTextStyle;


			// Stage-one layout holding the dealer code and mobile number fields. containerStack
			// shows it first.
			mainStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,5,2),
				Children =
						{
							new StackLayout {
								Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,0,0),
								Children = {lblUserID,userID}
							},

							new StackLayout
							{
								Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,0,0),
								Children = {lblContactNo,contactNo}
							},




						}
			};


            // Stage-two layout with the OTP, password and confirmation fields. It is not on screen
            // until a successful submit adds it to containerStack.
            resetStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 2, 5, 2),
                Children =
                        {
                            new StackLayout {
                                Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,0,0),
                                Children = {lblOTP,new StackLayout{ Orientation= StackOrientation.Vertical,Children = {OTP,checkOTP} } }
                            },

                            new StackLayout {
                                Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,0,0),
                                Children = {lblPwd,password}
                            },

                            new StackLayout {
                                Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,0,0),
                                Children = {lblConfPwd,confPwd}
                            },

                        }
            };
            submit = new Button { Text = "Generate OTP", BackgroundColor = Color.FromHex("59D248"), HorizontalOptions = LayoutOptions.CenterAndExpand };
			clear = new Button { Text = "Cancel", BackgroundColor = Color.FromHex("F33C47"), HorizontalOptions = LayoutOptions.CenterAndExpand };
			changePwd = new Button { Text = "Reset Password", BackgroundColor = Color.FromHex("59D248"), HorizontalOptions = LayoutOptions.CenterAndExpand };
			buttonStack = new StackLayout { Orientation = StackOrientation.Vertical, Children = { submit, clear } };
			resetButton = new StackLayout { Orientation = StackOrientation.Vertical, Children = { changePwd,clear} };
            // containerStack is the only layout whose children change. The submit handler removes
            // mainStack and buttonStack and appends resetStack and resetButton.
            containerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical, Padding = new Thickness(5,2,5,2),
				Children = {
					mainStack,
					new BoxView{ BackgroundColor = Color.Transparent, HeightRequest = 10 },	buttonStack
				}
			};

			Content = new StackLayout
			{
				Children = {containerStack }
			};

			BackgroundImage = "dashboard_bg.png";
		}

		public void setupEventHandlers() {
			submit.Clicked += async delegate {
               

				// Empty-field checks run before the loading indicator is shown, so these early
				// returns need no HideLoading.
				if (userID.Text == null || userID.Text.Equals(string.Empty))
				{
					userID.Focus();
					DialogService.Toast("Please enter your DealerID", 2000);
					return;
				}
				if (contactNo.Text == null || contactNo.Text.Equals(string.Empty))
				{
					contactNo.Focus();
					DialogService.Toast("Please enter your Registered Contact Number", 2000);
					return;
				}


				// From here on, every early return calls HideLoading first so the indicator does
				// not stay on screen.
				DialogService.ShowLoading("Checking Number....");
                string dCode = userID.Text;
				string contact = contactNo.Text;
                // Accepts lengths of exactly 6 or 10 and above. For example, length 5 is rejected,
                // 7 through 9 are rejected, and 12 passes through unchanged.
                if (dCode.Length < 6 || (dCode.Length > 6 && dCode.Length < 10))
                {
                    DialogService.HideLoading();
                    userID.Focus();
                    DialogService.Toast("Please enter correct DealerID", 2000);
                    return;
                }

                if (dCode.Length == 6)
                {
                    // A six-character code gets four leading zeros, so 123456 becomes 0000123456,
                    // matching the ten-character form.
                    dCode = "0000" + dCode;
                }

                // Stored before the contact check, so a later rejection still leaves the padded
                // code in the field.
                dealerCode = dCode;
                // Requires exactly 10 characters; the content itself is not checked for digits.
                if (contact.Length != 10)
				{
					DialogService.HideLoading();
					contactNo.Focus();
					DialogService.Toast("Please enter correct Contact Number", 2000);
					return;
				}



				ResponseModel response= await ResetPasswordServices.checkDealer(dCode,contact);
				DialogService.HideLoading();
				// When status is false, only a toast is shown and the page stays on stage one, so
				// the user can correct the inputs and retry.
				if(!response.status)
				{
					DialogService.Toast(contact+" is not a registered contact number",2000);
				}
                else
                {
                    try
                    {
                        DialogService.Toast(response.message, 2000);

                        // Removing both stage-one layouts before adding stage two means the
                        // Generate OTP button is no longer reachable after this swap.
                        containerStack.Children.Remove(mainStack);
                        containerStack.Children.Remove(buttonStack);
                        containerStack.Children.Add(resetStack);
                        containerStack.Children.Add(resetButton);
                    }
                    catch (Exception e)
                    {
                    }

                }

            };


            changePwd.Clicked += async delegate
            {

                // Trim is used only for the emptiness test. The untrimmed text is what gets
                // compared and sent.
                if (password.Text == null || password.Text.Trim().Equals(string.Empty))
                {
                    password.Focus();
                    DialogService.Toast("Please enter the password", 2000);
                    return;
                }

                if (confPwd.Text == null || confPwd.Text.Trim().Equals(string.Empty))
                {
                    confPwd.Focus();
                    DialogService.Toast("Please re-enter the password", 2000);
                    return;
                }

                if (OTP.Text == null || OTP.Text.Trim().Equals(string.Empty))
                {
                    OTP.Focus();
                    DialogService.Toast("Please enter the OTP sent to your registered mobile number", 2000);
                    return;
                }

                // string.Equals here is ordinal and case-sensitive, so the two entries must match
                // character for character.
                if (!password.Text.Equals(confPwd.Text))
                {
                    confPwd.Focus();
                    DialogService.Toast("Passwords do not match.", 2000);
                    return;
                }


                DialogService.ShowLoading("Changing password....");

                // Uses the dealerCode saved by the submit handler, not the current text of userID.
                ResponseModel response = await ResetPasswordServices.resetPassword(dealerCode,OTP.Text, password.Text, confPwd.Text);
                // A null response is treated the same as a false status and shows the generic
                // error toast.
                if(response!=null && response.status)
                {
                    DialogService.Toast("Password changed successfully",2000);
                    DialogService.HideLoading();
                    // Returns to the previous page only after a successful reset; on failure the
                    // user stays here to retry.
                    await Navigation.PopAsync();
                }
                else
                {
                    DialogService.HideLoading();
                    DialogService.Toast("Unexpected Error... please try again later", 2000);
                }

            };
		}

		protected override bool OnBackButtonPressed()
		{
			return base.OnBackButtonPressed();
		}
	}
}
