/*
 * One SKU row: its ID, product code and alias, shade code and name, plus status, approval and
 * insert timestamp, all held as strings.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class SKU_Master
    {
        public string SKUID { get; set; }
        public string PRODUCTCODE { get; set; }
        public string PRODUCTALIAS { get; set; }
        public string SHADECODE { get; set; }
        public string SHADENAME { get; set; }
        public string STATUS { get; set; }
        public string APPROVAL { get; set; }
        public string INSERTTS { get; set; }
    }
}
