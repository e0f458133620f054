/*
 * Holds an order row in Pascal-cased properties: channel, order and invoice numbers and dates,
 * status, material description, quantities and GST invoice, all as strings.
 */
namespace FenviLix
{
    public class OrderH
    {
        public string DistributionChannel
        {
            get;
            set;
        }

        public string OrderNo
        {
            get;
            set;
        }

        public string OrderDate
        {
            get;
            set;
        }

        public string InvoiceNumber
        {
            get;
            set;
        }

        public string InvoiceDate
        {
            get;
            set;
        }

        public string CurrentStatus
        {
            get;
            set;
        }

        public string MaterialDescription
        {
            get;
            set;
        }

        /// <summary>
        /// These fields match Order and OrderItemDetail only under different names and casing, so
        /// moving data between them needs an explicit mapping. OrderQty and BilledQty are strings
        /// and must be parsed before any numeric comparison.
        /// </summary>
        public string OrderQty
        {
            get;
            set;
        }

        public string BilledQty
        {
            get;
            set;
        }

        public string GSTInvoice
        {
            get;
            set;
        }
    }
}
