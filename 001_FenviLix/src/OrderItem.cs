/*
 * A flat set of string fields for one order line. It covers partner, item number, document type,
 * sales area and payment terms, then two parallel groups of material, quantities, storage location
 * and plant, told apart by the _1101 and _1001 suffixes. Quantities are strings too, so callers
 * must format numbers themselves.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class OrderItem
    {
        public string PARTN_ROLE { get; set; }
        public string PARTN_NUMB { get; set; }
        public string ITM_NUMBER { get; set; }
        public string DOC_TYPE { get; set; }
        public string SALES_ORG { get; set; }
        public string DISTR_CHAN { get; set; }
        public string DIVISION { get; set; }
        public string PMNTTRMS { get; set; }
        public string ITM_NUMBER_1101 { get; set; }
        public string MATERIAL_1101 { get; set; }
        public string TARGET_QTY_1101 { get; set; }
        public string REQ_QTY_1101 { get; set; }
        public string STORE_LOC_1101 { get; set; }
        public string PLANT_1101 { get; set; }
        public string ITM_NUMBER_1001 { get; set; }
        public string MATERIAL_1001 { get; set; }
        public string TARGET_QTY_1001 { get; set; }
        public string REQ_QTY_1001 { get; set; }
        public string STORE_LOC_1001 { get; set; }
        public string PLANT_1001 { get; set; }
    }
}
