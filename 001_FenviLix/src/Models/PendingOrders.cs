/*
 * Nested response shape for pending orders: PendingOrders holds d, an OrderList whose results are
 * PendingResult rows, each with its own Metadata block. Most fields are strings under short codes,
 * while ZposDate, SoLow and SoHigh are DateTime values.
 */
using System;
using System.Collections.Generic;

namespace FenviLix.Models
{
    /// <summary>
    /// Pending orders的model类
    /// </summary>
    public class Metadata
    {
        public string id { get; set; }
        public string uri { get; set; }
        public string type { get; set; }
    }

    public class PendingResult
    {
        public Metadata __metadata { get; set; }
        public string Kunnr { get; set; }
        public string Vkorg { get; set; }
        public string Vtweg { get; set; }
        public string Vkbur { get; set; }
        public string Bezei { get; set; }
        public string Name1 { get; set; }
        public string Matnr { get; set; }
        public string Maktx { get; set; }
        public string Vbeln { get; set; }
        public string Posnr { get; set; }
        public DateTime ZposDate { get; set; }
        public string Kwmeng { get; set; }
        public string DistrChnl { get; set; }
        public string SoSign { get; set; }
        public string SoOption { get; set; }
        /// <summary>
        /// SoLow and SoHigh are DateTime, so if left unset they hold DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime SoLow { get; set; }
        public DateTime SoHigh { get; set; }
    }
    public class OrderList
    {
        public List<PendingResult> results { get; set; }
    }

    public class PendingOrders
    {
        public OrderList d { get; set; }
    }
}
