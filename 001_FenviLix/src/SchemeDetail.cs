/*
 * Holds one scheme entry: ids, dealer code, term and type, an update date, and EARNED and CONDONE
 * as strings.
 */
using System;
namespace FenviLix
{
	public class SchemeDetail
	{
		public string SCHEME_ID { get; set; }
		public string DEALER_CODE { get; set; }
		public string SCHEME_TERM { get; set; }
		public string SCHEME_TYPE { get; set; }
		public DateTime SCH_UPDATED_DATE { get; set; }
		public string EARNED { get; set; }
		public string CONDONE { get; set; }
	}
}
