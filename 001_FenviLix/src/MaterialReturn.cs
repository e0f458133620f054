/*
 * Holds one returned billing line, with references, quantities and amounts as strings and the
 * bill, reference and range dates as DateTime.
 */
using System;
namespace FenviLix
{
	public class MaterialReturn
	{
		public string BILLINGDOC { get; set; }
		public string BILLTYPE { get; set; }
		public DateTime BILLDATE { get; set; }
		public string PAYMENT_TERM { get; set; }
		public string SKU_CODE { get; set; }
		public string SHORT_TEXT { get; set; }
		/// <summary>
		/// QUANTITY and the amount fields are strings, unlike the doubles in Invoice, so totals
		/// need parsing first.
		/// </summary>
		public string QUANTITY { get; set; }
		public string NETVALUE { get; set; }
		public string TAX_AMOUNT { get; set; }
		public string ITEM_AMOUNT { get; set; }
		public string DISTR_CHAN { get; set; }
		public string REFERENCE_NO { get; set; }
		/// <summary>
		/// Every DateTime field that is never set holds DateTime.MinValue.
		/// </summary>
		public DateTime REFERENCE_DT { get; set; }
		public string ADJ_TYPE { get; set; }
		public string ADJ_REASON { get; set; }
		public string BILLCATEG { get; set; }
		public DateTime DATE_FROM { get; set; }
		public DateTime DATE_TO { get; set; }
		public string PARTNER_ROLE { get; set; }
		public string SD_DOC_CAT { get; set; }
		public DateTime LastUpdated { get; set; }
        public string GST_INV_NO { get; set; }
    }
}
