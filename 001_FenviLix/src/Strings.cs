/*
 * Collects the app's user-facing messages, titles, tags and an XML order template in one class.
 * Several messages are composite format strings whose {0}, {1} and {2} slots the caller fills.
 * ORDER_CONTENT_NEW is the body of an Atom entry that declares the OData metadata and
 * data-services namespaces.
 */
using System.Linq;
using Newtonsoft.Json;

namespace FenviLix
{
    public static class Strings
    {
        /// <summary>
        /// const values are copied into calling code at compile time. The static strings below are
        /// read at run time, and any code can reassign them.
        /// </summary>
        public const string RUPEE_SYSMBOL = "₹";

        public static string Username = "";
        /// <summary>
        /// Index 0 is JANUARY, so month number m maps to months[m - 1]. The array is static and its
        /// elements can be overwritten.
        /// </summary>
        public static string[] months = new string[] { "JANUARY", "FEBRUARY", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUGUST", "SEPTEMBER", "OCTOBER", "NOVEMBER", "DECEMBER" };

        //////complaints constants////////


        public const string COMPLAINT_COLORWORLD = "Colour World Complaints";
        public const string COMPLAINT_PRODUCT = "Product Complaints";
        public const string COMPLAINT_DHC = "DHC Issues";
        public const string COMPLAINT_NO_TITLE = "Complaint No.";
        public const string DATE_TITLE = "Date";
        public const string CATEGORY_TITLE = "Category";
        public const string SUB_CATEGORY_TITLE = "Sub Category";
        public const string COMPLAINT_STATUS_TITLE = "Status";
        public const string BM_CLOSURE_DATE_TITLE = "Benchmark Closure";
        public const string ACT_CLOSURE_DATE_TITLE = "Actual Closure";



        public static string SERVICE_ERROR_MSG = "Please check internet connection or Refresh";



        /// <summary>
        /// The 7 and 31 appear only in this text; nothing in this class enforces them.
        /// </summary>
        public static string DAYS_DIFF_ERROR = "Date difference is more than 7 days!";
        public static string DAYS_DIFF_ERROR1 = "Date difference is more than 31 days!";
        public static string FRM_TO_DATE_ERROR = "From Date cannot be greater than To Date";

        public static string ALERT_EXCEPTION = "Something went wrong, Try again later.";

        public static string NO_INTERNET_CONNECTION = "No Internet Connection";
        public static string PLEASE_WAIT_MSG = "Please wait while application is initializing...";

        //place order

        public static string HISTORY_TAG = "history_table";
        public static string TEMPLATE_TAG = "template_table";
        public static string PRODUCT_FETCHING_MSG = "Fetching products, please wait...";
        public static string PRIORITY_FETCHING_MSG = "Fetching store locations, please wait...";
        public static string KEY_FETCHING_MSG = "Fetching shades...";
        public static string ADD_TO_CART = "Adding products to cart...";
        public static string ALERT_TITLE = "Products already in cart";
        public static string ALERT_MSG = "Cart contains product from different STP. Do you want to clear cart?";
        public static string UPDATE_CART = "Updating Cart....";

        public static string SHADE_FETCHING_MSG = "Fetching shades, please wait...";
        public static string SHADE_ERROR_MSG = "Cannot fetch shades now. Please try again later.";

        public static string PACK_FETCHING_MSG = "Fetching packs, please wait...";
        public static string PACK_ERROR_MSG = "Cannot fetch packs now. Please try again later.";

        /// <summary>
        /// Takes three format arguments. string.Format given fewer throws FormatException, and
        /// PAYMENT_TERM_CHANGE_MSG below takes two.
        /// </summary>
        public static string ORDER_BOOKING_MSG = "You are placing a {0} order for {1} with payment term {2}";
        public static string NO_PRODUCT_MSG = "Please select atleast one product";
        public static string PAYMENT_TERM_CHANGE_MSG = "You are placing a Retail order for {0} with payment term {1}";
        //stock

        public static string STOCK_FETCHING_MSG = "Fetching stock status, please wait...";
        public static string STOCK_ERROR_MSG = "Cannot fetch stock status now.Please try again later.";
        public static string STOCK_INVALID_QUANTITY = "Please enter valid quantity";

        //site start

        public static string DS_ERROR_MSG = "No products mapped to Ship to Party and Dealer.";
        public static string SS_ERROR_MSG = "Cannot fetch products now. Please try again later.";
        public static string FETCH_REBATE_MSG = "Fetching rebate!";
        /// <summary>
        /// {0} goes into PARTN_NUMB and {1} into PMNTTRMS. {2} is inserted raw inside m:properties,
        /// so it must already be well-formed property elements; nothing here escapes it. The
        /// template holds no literal braces, so string.Format changes only these three slots. The
        /// padding spaces and newlines become part of the body.
        /// </summary>
        public static string ORDER_CONTENT_NEW = "<entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\"><content type=\"application/xml\"><m:properties><d:PARTN_ROLE>AG</d:PARTN_ROLE>\n" +
                                         "<d:PARTN_NUMB>{0}</d:PARTN_NUMB>        \n" +
                                         "<d:ITM_NUMBER>000000</d:ITM_NUMBER>            \n" +
                                         "<d:DOC_TYPE>ZDOR</d:DOC_TYPE>                  \n" +
                                         "<d:SALES_ORG>1000</d:SALES_ORG>                \n" +
                                         "<d:DISTR_CHAN>10</d:DISTR_CHAN>                \n" +
                                         "<d:DIVISION>01</d:DIVISION>                    \n" +
                                         "<d:PMNTTRMS>{1}</d:PMNTTRMS> {2}"+
                                      "</m:properties>\n</content>\n</entry>";

        /// <summary>
        /// readonly, unlike its neighbours, so it cannot be reassigned after type initialisation.
        /// </summary>
        public static readonly string SAVE_TEMP_MSG = "Please save template first";

        public static string ORDERS_FETCH = "Fetching orders, please wait...";
        public static string ORDER_ERROR_MSG = "No records found!";

        public static string INVOICE_FETCH = "Fetching invoice, please wait...";
        public static string INVOICE_ERROR_MSG = "Cannot fetch invoice now. Please try again later.";

        public static string ORDER_DETAIL_FETCH = "Fetching order details, please wait...";
        public static string ORDER_DETAIL_ERROR_MSG = "Cannot fetch order details now. Please try again later.";


    }
}
