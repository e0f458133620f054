/*
 * Holds one order row: ids, channel, invoice references, quantities and dates, all as strings.
 */
namespace FenviLix
{
    public class Order
    {
        public string aspectId { get; set; }
       
        public string billedQuantity { get; set; }
        public string currentStatus
        {
            get;
            set;
        }
        public string distributionChannel { get; set; }
        public string gstInvno { get; set; }
        public string invoiceNo { get; set; }
        /// <summary>
        /// A plain string, not a collection.
        /// </summary>
        public string items { get; set; }
        public string orderAgent { get; set; }
        public string orderDate { get; set; }
        public string orderNo { get; set; }
        /// <summary>
        /// Quantities are strings, so comparing ordered with billed amounts as numbers needs
        /// parsing.
        /// </summary>
        public string orderQuantity { get; set; }
        public string invoiceDate { get; set; }
    }
}
