using System;
using SQLite;

namespace FenviLix
{
    /// <summary>
    /// One product row of the SALES_REPORT entity set, cached in SQLite. Figures are numeric text;
    /// the growth values are computed for the list rows.
    /// </summary>
    public class SalesReport
    {
        public string Description { get; set; }
        public string MtdLy { get; set; }
        public string MtdTy { get; set; }
        public string YtdLy { get; set; }
        public string YtdTy { get; set; }
        public string MtdLyVal { get; set; }
        public string MtdTyVal { get; set; }
        public string YtdLyVal { get; set; }
        public string YtdTyVal { get; set; }
        public DateTime LastUpdated { get; set; }

        [Ignore] public double MtdGrowth_d => Growth(MtdTy, MtdLy);
        [Ignore] public double MtdGrowthVal_d => Growth(MtdTyVal, MtdLyVal);
        [Ignore] public double YtdGrowth_d => Growth(YtdTy, YtdLy);
        [Ignore] public double YtdGrowthVal_d => Growth(YtdTyVal, YtdLyVal);

        static double Growth(string ty, string ly)
        {
            return Convert.ToDouble(ty) / Convert.ToDouble(ly) * 100 - 100;
        }
    }
}
