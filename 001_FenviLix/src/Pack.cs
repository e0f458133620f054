/*
 * Describes one pack of a product shade, with its conversion text and optional in-bill scheme data
 * (material, validity, amount and scale quantity). QUANTITY, isInBillScheme and PACKALIAS are
 * ignored by SQLite and live only in memory.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class Pack
    {
        public string SKUID { get; set; }
        public string DESCRIPTION { get; set; }
        public string PRODUCTCODE { get; set; }
        public string SHADECODE { get; set; }
        public string PACKCODE { get; set; }
        public string CONVERSION { get; set; }
        public string PACKNAME { get; set; }
        public string BASESHADE { get; set; }
        public string KEY { get; set; }
        public string SchemeDescription { get; set; }
        public string Matnr { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string Amount { get; set; }
        public string ScaleQuantity { get; set; }
        [SQLite.Ignore]
        public bool isInBillScheme { get; set; }
        [SQLite.Ignore]
        public double QUANTITY { get; set; }
        [SQLite.Ignore]
        public string PACKALIAS {
            get {
                // Appends L unless the name already contains ML, LT, GM or KG, compared
                // case-sensitively. For example, "4" gives "4L" and "500ML" stays as it is. A null
                // PACKNAME throws.
                if (this.PACKNAME.Contains("ML") || this.PACKNAME.Contains("LT") || this.PACKNAME.Contains("GM") || this.PACKNAME.Contains("KG"))
                {
                    return this.PACKNAME;
                }
                else
                {
                    return this.PACKNAME + "L";
                }              
            }
            
        }
        public double rebateAmt { get; set; }

        /// <summary>
        /// Joins the product, shade and pack codes with no separator; for example, P1, S2 and 04
        /// give P1S204.
        /// </summary>
        public override string ToString()
        {
            return this.PRODUCTCODE + this.SHADECODE + this.PACKCODE;
        }
    }
}
