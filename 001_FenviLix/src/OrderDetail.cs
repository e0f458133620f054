/*
 * A content page that stores the order ID and dealer code passed to its constructor in public
 * properties.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FenviLix
{
    public class OrderDetail : ContentPage
    {
        public string orderID { get; set; }
        public string dealerCode { get; set; }
        public OrderDetail(string order, string DealerCode)
        {
            orderID = order;
            dealerCode = DealerCode;
        }
    }
}
