/*
 * Holds one order item: material code and description, order, invoice and GST references, status
 * and quantities, all as strings.
 */
namespace FenviLix
{
    public class OrderItemDetail
    {
        
        public string billedQuantity { get; set; }
        public string currentStatus { get; set; }
        public string distributionChannel { get; set; }
        public string gstInvno { get; set; }
        public string invoiceDate { get; set; }
        public string invoiceNumber { get; set; }
        /// <summary>
        /// Material fields appear here but not in Order, while Order has aspectId, orderAgent and
        /// items, which this class lacks.
        /// </summary>
        public string material { get; set; }
        public string materialDescription { get; set; }
        public string orderDate { get; set; }
        public string orderNumber { get; set; }
        public string orderQuantity { get; set; }
    }
}
