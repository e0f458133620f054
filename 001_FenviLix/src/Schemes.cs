/*
 * Holds one scheme record: ids, CN_AMOUNT and SAP_CN_NO strings, effective and expiry dates, a
 * LastUpdated stamp and a MONTHYEAR string.
 */
using System;

namespace FenviLix
{
	public class Schemes
	{
		public string SCHEME_ID { get; set; }
		public string DEALER_CODE { get; set; }
		public string CN_AMOUNT { get; set; }
		public string SAP_CN_NO { get; set; }
		public DateTime EFFECTIVE_DATE { get; set; }
		public DateTime EXPIRY_DATE { get; set; }
		public DateTime LastUpdated { get; set; }
		public string MONTHYEAR { get; set; }
	}
}
