/*
 * Numbers the app's service-failure categories as static ints, grouped into ranges: 0–2, 101–105,
 * 201 and 301–310. ReportServices passes the report codes to DialogService.ShowServiceError, which
 * receives only the number.
 */
namespace FenviLix
{
    public class ErrorCode
    {
        /// <summary>
        /// These are static fields, not const, so any code can reassign them. Two codes sharing a
        /// value could not be told apart.
        /// </summary>
        public static int UNKNOWN = 0;
        public static int PARENT_SISTER = 1;
        public static int ATTRIBUTE = 2;

        public static int BLANK_CHEQUE = 101;
        public static int CREDIT_LIMIT = 102;
        public static int COLLECTION_PERFORMANCE = 103;
        public static int NET_OUTSTANDING = 104;
        public static int OVERDUE_AMOUNT = 105;

        public static int ALERT = 201;

        public static int ORDERS = 301;
        public static int INVOICE_DETAIL = 302;
        public static int ACCOUNT_DETAIL = 303;
        public static int ACCOUNT_STATEMENT = 304;
        public static int SALES_REPORT = 305;
        public static int SCHEMES_REPORT = 306;
        public static int DEBIT_NOTES = 307;
        public static int CREDIT_NOTES = 308;
        public static int MATERIAL_RETURN = 309;
        public static int BLANK_CHEQUE_REPORT = 310;

        public ErrorCode()
        {
        }
    }
}
