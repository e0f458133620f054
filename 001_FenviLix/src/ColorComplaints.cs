/*
 * Flat record of one complaint: identifiers, remarks, address, status and credit-note fields.
 */
namespace FenviLix
{
    public class ColorComplaints
    {
		public string COMPLAINT_NO { get; set; }
        public string FAULTY_PRODUCT { get; set; }
        public string COMPLAINT_REMARKS { get; set; }
        /// <summary>
        /// All date and time fields here are strings, so nothing is parsed or checked as a date in
        /// this class.
        /// </summary>
        public string EXT_REF_DATE { get; set; }
        public string EXT_REF_NO { get; set; }
        public string STATUS_DATE { get; set; }
        public string STATUS { get; set; }
        public string COMPLAINT_DESC { get; set; }
        public string COMPLAINT_DATE{ get; set; }
        public string COMP_DATE { get; set; }
        public string BMARK_DATE { get; set; }
        public string ACT_CLOSE_DATE { get; set; }
        public string COMPLAINT_TIME { get; set; }
        public string ADDRESS { get; set; }
        public string CITY { get; set; }
        public string PINCODE { get; set; }
        public string CN_NO { get; set; }
        public string CN_DT { get; set; }
        public string CN_AMT { get; set; }
        public string CURRENCY { get; set; }
        public string DEALER { get; set; }
        /// <summary>
        /// The only numeric field; it defaults to 0 when not set.
        /// </summary>
        public int NO_OF_RECORDS { get; set; }
        public string PROCESS_TYPE { get; set; }
        public string DATE { get; set; }
    }
}
