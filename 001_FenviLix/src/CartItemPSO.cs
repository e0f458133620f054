/*
 * Has the same shape as a cart line, plus PS_ORDERTYPE, KEY and RebateAmt. It is stored in its own
 * SQLite table, keyed by an auto-incremented UID that SQLite sets on insert.
 */
using System;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class CartItemPSO
    {
        #region Public Properties

        [AutoIncrement, PrimaryKey]
        public int UID { get; set; }

        public int PID { get; set; }

        public string Parent { get; set; }

        public string SKU_CODE { get; set; }
       
        public string SKU_DESC { get; set; }

        public string PS_ORDERTYPE { get; set; }

        public string KEY { get; set; }

        public string UNIT { get; set; }

        public double QUANTITY { get; set; }
        public double CONF_QUANTITY { get; set; }

        public double ALLOCATED_QTY { get; set; }

        public bool IsAddedToCart { get; set; }

        public string CONVERSION { get; set; }

        public string Amount { get; set; }
        public string Action { get; set; }
        public double RebateAmt { get; set; }

        /// <summary>
        /// Not a column; it is parsed from CONVERSION with the current culture on each read. It
        /// throws when CONVERSION is null or is not a number.
        /// </summary>
        [SQLite.Ignore]
        public double Conversion_Factor { get { return double.Parse(this.CONVERSION); } }

        /// <summary>
        /// Ignored by SQLite, so the status is only kept in memory and is lost after a reload.
        /// </summary>
        [SQLite.Ignore]
        public OrderStatus STATUS { get; set; }
      
        public DateTime Date { get; set; }
        #endregion

        public override string ToString()
        {
            return SKU_DESC + " " + SKU_DESC;
        }
    }
}
