/*
 * Holds one invoice line. References, dates and text are strings.
 */
namespace FenviLix
{
    public class Invoice
    {
        public string billDate { get; set; }
        public string billingDoc { get; set; }
        public string gstInvno { get; set; }
        public string inbillDiscount { get; set; }
        public string inbillScheme { get; set; }
        /// <summary>
        /// Quantity, item amount, net value and tax are doubles, so unlike MaterialReturn they can
        /// be used in arithmetic without parsing.
        /// </summary>
        public double invQty { get; set; }
        public double itemAmount { get; set; }
        public double netValue { get; set; }
        public string orderDate { get; set; }
        public string orderNo { get; set; }
        public string paymentTerm { get; set; }
        public string shortText { get; set; }
        public string skuCode { get; set; }
        public double taxAmount { get; set; }
    }
}
