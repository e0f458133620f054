/*
 * Shows one debit note on its own page: a toolbar titled with the billing document number, then a
 * padded vertical list of label/value rows. The rows are created in one order, but the page shows
 * them in the order listed in the inner stack's Children.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
	public class DebitNoteDetail : ContentPage
	{
		PageToolbar toolbar;
		public DebitNoteDetail (DebitNote data)
		{
			toolbar = new PageToolbar (data.BILLINGDOC);
			// A reference date later than the current moment, time of day included, is shown as
			// "-". Any other date is formatted with Values.DateFormat.
			string refNoDate = data.REFERENCE_DT > DateTime.Now ? "-" : data.REFERENCE_DT.ToString (Values.DateFormat);

			NameValue nvDNNo = new NameValue ("DN No.", data.BILLINGDOC);
			NameValue nvDNDate = new NameValue ("DN Date",data.BILLDATE.ToString(Values.DateFormat));
			NameValue nvDNAmount = new NameValue ("Amount",data.DOC_AMOUNT);
			NameValue nvPaymentTerm = new NameValue ("Payment Term",data.PAYMENT_TERM);
			NameValue nvRefDate = new NameValue ("Reference Date",refNoDate);
			NameValue nvRefNo = new NameValue ("Reference No.",data.REFERENCE_NO);
			NameValue nvTax = new NameValue ("Tax",data.TAX_AMOUNT);
			NameValue nvValue = new NameValue ("Value",data.NETVALUE);
			NameValue nvReason = new NameValue ("Reason",data.ADJ_REASON);
			NameValue nvAdjType = new NameValue ("Adjustment Type",data.ADJ_TYPE);
			Content = new StackLayout {
				Children = {
					toolbar,
					new StackLayout {
						Padding = new Thickness(20),
						Orientation = StackOrientation.Vertical,
						Children = {
							nvDNDate,nvDNNo,nvPaymentTerm,nvRefNo,nvAdjType,nvRefDate,nvReason,nvValue,nvTax,nvDNAmount
						}
					}
				}
			};
		}
	}
}
