/*
 * A content page that carries one order's identifying values. The constructor copies the order ID,
 * dealer code, dealer name, stpDetails and order date into string properties backed by private
 * fields. Nothing is validated, so null or empty arguments are stored as given, and no Content is
 * built from them here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Acr.UserDialogs;
using System.Net.Http;
using SQLite;

namespace FenviLix
{
    public class ApproveOrderDetail : ContentPage
    {
        private string _orderID;
        public string orderID { get { return _orderID; } set { _orderID = value; } }

        private string _dealerCode;
        public string dealerCode { get { return _dealerCode; } set { _dealerCode = value; } }

        private string _dealerName;
        public string dealerName { get { return _dealerName; } set { _dealerName = value; } }

        private string _stpDetails;
        public string stpDetails { get { return _stpDetails; } set { _stpDetails = value; } }
        private string _orderDate;
        public string orderDate { get { return _orderDate; } set { _orderDate = value; } }
        /// <summary>
        /// Arguments map by position, so callers must pass them in this order: order, dealer code,
        /// dealer name, stpDetails, date.
        /// </summary>
        public ApproveOrderDetail(string order, string DealerCode, string DealerName, string StpDetails,string OrderDate)
        {
            orderID = order;
            dealerCode = DealerCode;
            dealerName = DealerName;
            stpDetails = StpDetails;
            orderDate = OrderDate;
        }

    }
}
