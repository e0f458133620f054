/*
 * Groups debit notes under a reason code. The constructor zeroes DocCount and Amount and starts an
 * empty list; none of these is derived from another.
 */
using System.Collections.Generic;
namespace FenviLix
{
	public class DebitNoteMaster
	{
		public DebitNoteMaster()
		{
			DocCount = 0;
			Amount = 0;
			DebitNotes = new List<DebitNote>();
		}
		public string ReasonCode
		{
			get;
			set;
		}

		public int DocCount
		{
			get;
			set;
		}

		public double Amount
		{
			get;
			set;
		}

		public List<DebitNote> DebitNotes
		{
			get;
			set;
		}
	}
}
