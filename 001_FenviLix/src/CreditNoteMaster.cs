/*
 * Groups credit notes under one reason code, with a document count and a total amount.
 */
using System.Collections.Generic;

namespace FenviLix
{
    public class CreditNoteMaster
    {
        /// <summary>
        /// Starts the count and amount at zero with an empty list. They are plain setters, not
        /// derived from CreditNotes, so they change only when assigned.
        /// </summary>
        public CreditNoteMaster()
        {
            DocCount = 0;
            Amount = 0;
            CreditNotes = new List<CreditNote>();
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

        public List<CreditNote> CreditNotes
        {
            get;
            set;
        }
    }
}
