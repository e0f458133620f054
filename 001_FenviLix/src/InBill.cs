/*
 * A plain record that mixes message fields (type, id, number, text, four message variables, log
 * numbers, parameter, row, field and system) with scheme fields. The scheme fields are material,
 * description, validity window, scale quantity and amount, plus product and shade codes. It has no
 * SQLite attributes or logic, and it keeps amounts and quantities as strings.
 */
using System;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class InBill
    {
        public DateTime Date { get; set; }
        public string CustomerGroup { get; set; }
        public string DistChannel { get; set; }
        public string SalesOffice { get; set; }
        public string SalesOrg { get; set; }
        public string Type { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string Message { get; set; }
        public string LogNo { get; set; }
        public string LogMsgNo { get; set; }
        public string MessageV1 { get; set; }
        public string MessageV2 { get; set; }
        public string MessageV3 { get; set; }
        public string MessageV4 { get; set; }
        public string Parameter { get; set; }
        public int Row { get; set; }
        public string Field { get; set; }
        public string System { get; set; }
        public string Matnr { get; set; }
        public string SchemeDescription { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string ScaleQuantity { get; set; }
        public string Amount { get; set; }
        public string ProdCode { get; set; }
        public string ShadeCode { get; set; }

    }
}
