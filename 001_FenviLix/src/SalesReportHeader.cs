/*
 * Holds month-to-date and year-to-date totals in LY and TY pairs and derives growth percentages
 * from them. With MTDLY 200 and MTDTY 250, avgMTDGrowth is 250/200*100-100 = 25.
 */
namespace FenviLix
{
    public class SalesReportHeader
    {
        public double totalMTDLY { get; set; }
        public double totalMTDTY { get; set; }
        public double totalYTDLY { get; set; }
        public double totalYTDTY { get; set; }
        public double avgMTDGrowth { 
            get{ 
                // This is double division, so a zero LY total gives infinity, or NaN when both
                // totals are zero; it does not throw.
                return (totalMTDTY/totalMTDLY)*100-100;
            }
        }
        public double avgYTDGrowth
        {
            get
            {
                return (totalYTDTY / totalYTDLY) * 100-100;
            }
        }
    }
}
