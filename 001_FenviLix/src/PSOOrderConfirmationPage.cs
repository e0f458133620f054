using System.Collections.Generic;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;

namespace FenviLix
{
    public class PSOOrderConfirmationPage : ContentPage
    {
        public List<string> OrderNumbers { get; set; }
        public string PaymentTerm { get; set; }
        public string DealerCode { get; set; }
        public string ErrorMsg { get; set; }

        public PSOOrderConfirmationPage(List<string> orders, string paymentTerm, string dealerCode, string errormsg)
        {
            OrderNumbers = orders;
            PaymentTerm = paymentTerm;
            DealerCode = dealerCode;
            ErrorMsg = errormsg;
        }
        /// <summary>
        /// Leaving clears every project-order selection (cart, plant, contractor, payment term and
        /// stock point), so the next project order starts blank.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Values.PSOCart_ID = "";
            DealerInfo.stpPlant = string.Empty;
            DealerInfo.contractorCode = string.Empty;
            DealerInfo.paymentTermCode = string.Empty;
            DealerInfo.stpCode = string.Empty;
            DealerInfo.stpName = string.Empty;
            // Six pops unwind the modal stack back to earlier screens. None are awaited, and
            // changing the count changes where the user lands; the page handles back itself, so
            // the system does not pop again.
            Application.Current.MainPage.Navigation.PopModalAsync();
            Application.Current.MainPage.Navigation.PopModalAsync();
            Application.Current.MainPage.Navigation.PopModalAsync();
            Application.Current.MainPage.Navigation.PopModalAsync();
            Application.Current.MainPage.Navigation.PopModalAsync();
            Application.Current.MainPage.Navigation.PopModalAsync();
            return true;
        }
    }
}
