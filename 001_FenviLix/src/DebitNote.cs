/*
 * Flat record of one debit-note line, with the same properties and types as CreditNote.
 */
using System;
namespace FenviLix
{
	public class DebitNote
	{
		public string KUNNR { get; set; }
		public string SKU_CODE { get; set; }
		public string SD_DOC_CAT { get; set; }
		public string PARTNER_ROLE { get; set; }
		public string BILLCATEG { get; set; }
		public string ADJ_REASON { get; set; }
		public string ADJ_TYPE { get; set; }
		/// <summary>
		/// Every DateTime field that is never set holds DateTime.MinValue.
		/// </summary>
		public DateTime REFERENCE_DT { get; set; }
		public string REFERENCE_NO { get; set; }
		public string DISTR_CHAN { get; set; }
		/// <summary>
		/// The amount fields are strings, so any arithmetic must parse them first.
		/// </summary>
		public string DOC_AMOUNT { get; set; }
		public string KDGRP { get; set; }
		public string BILLINGDOC { get; set; }
		public string BILLTYPE { get; set; }
		public string TAX_AMOUNT { get; set; }
		public DateTime BILLDATE { get; set; }
		public string PAYMENT_TERM { get; set; }
		public string NETVALUE { get; set; }
		public DateTime DATE_FROM { get; set; }
		public DateTime DATE_TO { get; set; }
		public DateTime LastUpdated { get; set; }
		public string GST_INV_NO { get; set; }
	}
}
