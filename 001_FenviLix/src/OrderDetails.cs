/*
 * A minimal order line: an integer SKU code, its description and an integer quantity.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class OrderDetails
    {
        public int skuCode { get; set; }
        public string Description { get; set; }
        public int qnt { get; set; }
    }
}
