/*
 * Complaint record in Pascal case, followed by a trailing group of fields named Type, Id, Number,
 * LogNo, LogMsgNo, Parameter, Row, Field and System.
 */
using System;
namespace FenviLix
{
    public class ProductComplaints
    {
        /// <summary>
        /// An int that defaults to 0 when not set; Row is the only other int.
        /// </summary>
        public int NoOfRecords
        {
            get;
            set;
        }

        public string ComplaintNo
        {
            get;
            set;
        }

        /// <summary>
        /// The only DateTime field here. ColorComplaints keeps COMPLAINT_DATE as a string, so
        /// filling this from there needs parsing.
        /// </summary>
        public DateTime ComplaintDate
        {
            get;
            set;
        }

        public string ComplaintDesc
        {
            get;
            set;
        }

        public string Status
        {
            get;
            set;
        }

        public string StatusDate
        {
            get;
            set;
        }

        public string ExtRefNo
        {
            get;
            set;
        }

        public string ExtRefDate
        {
            get;
            set;
        }

        public string ComplaintRemarks
        {
            get;
            set;
        }

        public string FaultyProduct
        {
            get;
            set;
        }

        /// <summary>
        /// CompDate, BmarkDate, ActCloseDate, ComplaintTime and StatusDate stay strings, so they
        /// are not checked as dates.
        /// </summary>
        public string CompDate
        {
            get;
            set;
        }

        public string BmarkDate
        {
            get;
            set;
        }

        public string ActCloseDate
        {
            get;
            set;
        }

        public string ComplaintTime
        {
            get;
            set;
        }

        /// <summary>
        /// CnNo, CnDt, CnAmt and Currency are all strings, so the amount must be parsed before any
        /// arithmetic.
        /// </summary>
        public string CnNo
        {
            get;
            set;
        }

        public string CnDt
        {
            get;
            set;
        }

        public string CnAmt
        {
            get;
            set;
        }

        public string Currency
        {
            get;
            set;
        }

        /// <summary>
        /// Deale_code and Dealer are separate strings, and nothing in this class links them.
        /// </summary>
        public string Deale_code
        {
            get;
            set;
        }

        public string Date
        {
            get;
            set;
        }

        public string Dealer
        {
            get;
            set;
        }

        /// <summary>
        /// Start of the trailing group, which holds no complaint data of its own in this class.
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string Number
        {
            get;
            set;
        }

        public string LogNo
        {
            get;
            set;
        }

        public string LogMsgNo
        {
            get;
            set;
        }

        public string Parameter
        {
            get;
            set;
        }

        public int Row
        {
            get;
            set;
        }

        public string Field
        {
            get;
            set;
        }

        /// <summary>
        /// Inside this class the name System refers to this property, so any fully qualified System
        /// type used here would need the global:: prefix.
        /// </summary>
        public string System
        {
            get;
            set;
        }
    }
}
