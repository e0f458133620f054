/*
 * Holds one ledger line. Its type and amount come from which of its two amounts is exactly zero. A
 * separate small class pairs a description with a count.
 */
using System;

namespace FenviLix
{
	public class Account
	{
		public DateTime DOC_DATE { get; set; }
		public string DOC_NO { get; set; }
		public string DOC_DESC { get; set; }
		public double DEBIT_AMOUNT { get; set; }
		public double CREDIT_AMOUNT { get; set; }

		public string TYPE
		{
			get
			{
				// The test is for exact zero: debit 0 with credit 500 gives Credit and Amount 500,
				// while debit 200 with credit 50 gives Debit and Amount 200, ignoring the credit.
				if (DEBIT_AMOUNT.Equals(0.00))
					return "Credit";

				return "Debit";
			}
		}

		public double Amount{
			get{
				if(TYPE.Equals("Debit"))
					return DEBIT_AMOUNT;
				
				return CREDIT_AMOUNT;
			}
		}

		public DateTime LastUpdated { get; set; }
	}

    public class Account1
    {
        public string Doc_Desc { get; set; }
        public int Count { get; set; }
    }
}
