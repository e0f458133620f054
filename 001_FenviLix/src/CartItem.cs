/*
 * Holds one product line in a SQLite table that serves both the cart and saved templates. Parent
 * and PID link a row to a template, and IsAddedToCart marks the rows that are in the cart.
 */
using System;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class CartItem
    {
        #region Public Properties

        /// <summary>
        /// SQLite assigns this on insert, so an item that has not been stored yet still holds 0.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int UID { get; set; }

        public int PID { get; set; }

        public string Parent { get; set; }

        public string SKU_CODE { get; set; }
       
        public string SKU_DESC { get; set; }

        public string UNIT { get; set; }

        public double QUANTITY { get; set; }
        public double CONF_QUANTITY { get; set; }

        public double ALLOCATED_QTY { get; set; }

        public bool IsAddedToCart { get; set; }

        public string CONVERSION { get; set; }

        public string Amount { get; set; }
        /// <summary>
        /// Parsed from CONVERSION on every read and never stored. double.Parse uses the current
        /// culture and throws when CONVERSION is null or not a number.
        /// </summary>
        [SQLite.Ignore]
        public double Conversion_Factor { get { return double.Parse(this.CONVERSION); } }

        [SQLite.Ignore]
        public OrderStatus STATUS { get; set; }
        public string Action { get; set; }
      
        public DateTime Date { get; set; }
        #endregion

        public override string ToString()
        {
            return SKU_DESC + " " + SKU_DESC;
        }
    }
}
