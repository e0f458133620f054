/*
 * Holds one order line as a SKU code, description and quantity.
 */
namespace OrderHistory
{
    public class OrderDetails
    {
        public int skuCode { get; set; }
        public string Description { get; set; }
        public int qnt { get; set; }

    }
}
