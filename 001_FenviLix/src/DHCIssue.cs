/*
 * Record of one issue. Number, description, categories, status, dealer and action taken are
 * strings, and the raised, visit and closure dates are DateTime.
 */
using System;
namespace FenviLix
{
    public class DHCIssue
    {
        public string ISSUE_NO { get; set; }
        public string ISSUE_DESCRIPTION { get; set; }
        public DateTime RAISEDON { get; set; }
        public DateTime VISIT_DATE { get; set; }
        public string DEALER { get; set; }
        public string ISSUE_CATEGORY { get; set; }
        public string ISSUE_SUB_CATEGORY { get; set; }
        public string STATUS { get; set; }
        public DateTime BM_CLOSURE_DATE { get; set; }
        public DateTime CLOSURE_DATE { get; set; }
        public string ACTION_TAKEN { get; set; }
        /// <summary>
        /// DATE is a string even though the other dates here are DateTime; NO_OF_RECORDS is an int
        /// that defaults to 0.
        /// </summary>
        public string DATE { get; set; }
        public int NO_OF_RECORDS { get; set; }
    }
}
