/*
 * Names a saved cart template. Its lines are CartItem rows whose PID equals this UID. CartItems is
 * ignored by SQLite, so it must be filled separately.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class CartTemplate
    {
        #region Public Properties

        [AutoIncrement, PrimaryKey]
        public int UID { get; set; }

        public string TemplateID { get; set; }

        public string TemplateName { get; set; }

        public DateTime DateCreated { get; set; }

        [SQLite.Ignore]
        public List<CartItem> CartItems { get; set; }
        public string PaymentTerm { get; set; } 
        #endregion
    }
}
