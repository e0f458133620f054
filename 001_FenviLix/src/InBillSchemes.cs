/*
 * Holds one scheme: its description, a validity window as DateTime values, and a scale quantity
 * and amount as strings.
 */
using System;
namespace FenviLix
{
    public class InBillSchemes
    {
        public string SCHEME_DESCRIPTION { get; set; }
        public DateTime VALID_FROM { get; set; }
        public DateTime VALID_TO { get; set; }
        public string SCALE_QUANTITY { get; set; }
        public string AMOUNT { get; set; }
    }
}
