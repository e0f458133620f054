/*
 * StockQuery holds a material's codes, description and storage, with stock split into Tin and Lt
 * figures for each numeric code. It also holds regular and damaged totals in both units.
 * STRLOC_PRIORITY pairs a storage location with a priority value. Neither class has SQLite
 * attributes or logic, and every figure is a string.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class StockQuery
    {
        public string ProductCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialType { get; set; }
        public string PlantCode { get; set; }
        public string PackCode { get; set; }
        public string ShadeCode { get; set; }
        public string MaterialDesc { get; set; }
        public string Stock1001Tin { get; set; }
        public string Stock1001Lt { get; set; }
        public string Stock1101Tin { get; set; }
        public string Stock1101Lt { get; set; }
        public string Stock2001Tin { get; set; }
        public string Stock2001Lt { get; set; }
        public string Stock2101Tin { get; set; }
        public string Stock2101Lt { get; set; }
        public string Stock2003Tin { get; set; }
        public string Stock2003Lt { get; set; }
        public string Stock2103Tin { get; set; }
        public string Stock2103Lt { get; set; }
        public string TotalRegularT { get; set; }
        public string TotalDamageT { get; set; }
        public string TotalRegularLt { get; set; }
        public string TotalDamageLt { get; set; }
        public string Storage { get; set; }
    }

    public class STRLOC_PRIORITY
    {
        public string PRIORITY { get; set; }
        public string STRLOC { get; set; }
    }

}
