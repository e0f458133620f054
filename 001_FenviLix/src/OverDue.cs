/*
 * Holds one overdue document: its number, document and due dates, and outstanding amount as a
 * string.
 */
using System;
namespace FenviLix
{
	public class OverDue
	{
		public string DOC_NO { get; set; }
		public DateTime DOC_DATE { get; set; }
		public DateTime DUE_DATE { get; set; }
		public string OUTSTANDING_AMOUNT { get; set; }
	}
}
