/*
 * Holds summary figures such as balances, limits and amounts due, all as strings, plus a
 * LastUpdated time stamp.
 */
using System;
namespace FenviLix
{
	public class Dashboard
	{
		public string BlankCheque
		{
			get;
			set;
		}
		public string CreditLimit
		{
			get;
			set;
		}
		public string ColPerf
		{
			get;
			set;
		}
		public string AmountDue7
		{
			get;
			set;
		}
		public string NetOutstanding
		{
			get;
			set;
		}

		public string OverDueAmt
		{
			get;
			set;
		}

		public string TodayAmtDue
		{
			get;
			set;
		}

		public DateTime LastUpdated { get; set; }
	}
}
