/*
 * A confirmation page that keeps the order numbers, ordered cart items and payment term handed to
 * its constructor. When the hardware back button is pressed, it resets the shared cart ID and the
 * dealer payment term, then closes its own modal screen.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;

namespace FenviLix
{
    public class OrderConfirmationPage : ContentPage
    {
        public List<CartItem> OrderItems { get; set; }
        public List<string> OrderNumbers { get; set; }
        public string PaymentTerm { get; set; }

        public OrderConfirmationPage(List<string> orders, List<CartItem> orderItems, string paymentTerm)
        {
            OrderNumbers = orders;
            OrderItems = orderItems;
            PaymentTerm = paymentTerm;
        }
        /// <summary>
        /// Both shared values are reset before the pop is started, so they are already empty when
        /// the pop begins.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Values.Cart_ID = "";
            DealerInfo.paymentTermCode = "";
            // The pop is not awaited; the page handles back itself, so the system does not pop again.
            Application.Current.MainPage.Navigation.PopModalAsync();
            return true;
        }
    }
}
