/*
 * SQLite row for a product keyed by code, printed as code and alias.
 */
using SQLite;

namespace FenviLix.Models.OrderBooking
{
	public class SSProduct
	{
		[PrimaryKey]
		public string PRODUCTCODE { get; set; }
		public string PRODUCTALIAS { get; set; }

		public override string ToString()
		{
			return PRODUCTCODE + " " +PRODUCTALIAS;
		}
	}
}
