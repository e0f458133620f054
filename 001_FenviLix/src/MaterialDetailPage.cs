/*
 * Shows one MaterialReturn record as a column of name/value rows under a toolbar titled with its
 * BILLINGDOC. All values are read from the passed object in the constructor and formatted there,
 * with dates using Values.DateFormat.
 */
using System;
using Xamarin.Forms;

namespace FenviLix {
    public class MaterialDetailPage : ContentPage {
        PageToolbar toolbar;
        public MaterialDetailPage (MaterialReturn data) {
            toolbar = new PageToolbar (data.BILLINGDOC);
            // A reference date later than the current time is shown as "-". Any other date is
            // formatted with Values.DateFormat.
            string inv_dt = data.REFERENCE_DT > DateTime.Now ? "-" : data.REFERENCE_DT.ToString (Values.DateFormat);

            NameValue nvCreditNoteNo = new NameValue ("Credit Note No.", data.BILLINGDOC);
            NameValue nvCreditNoteDt = new NameValue ("Credit Note Date", data.BILLDATE.ToString (Values.DateFormat));
            NameValue nvPaymentTerm = new NameValue ("Payment Term", data.PAYMENT_TERM);
            NameValue nvInvDt = new NameValue ("Invoice Date", inv_dt);
            NameValue nvInvNo = new NameValue ("Invoice No.", data.REFERENCE_NO);
            NameValue nvTax = new NameValue ("Tax", data.TAX_AMOUNT);
            NameValue nvValue = new NameValue ("Value", data.NETVALUE);
            NameValue nvDocType = new NameValue ("Document Type", data.ADJ_TYPE);
            NameValue nvReason = new NameValue ("Reason", data.ADJ_REASON);

            // Display order comes from this Children list, not from the declarations above: credit
            // note date appears before its number, and invoice number before invoice date.
            StackLayout Main = new StackLayout () {
                Children = {
                    toolbar,
                    new StackLayout {
                        Padding = new Thickness(20),
                        Orientation = StackOrientation.Vertical,
                        Children = {
                            nvCreditNoteDt,
                            nvCreditNoteNo,
                            nvPaymentTerm,
                            nvInvNo,
                            nvInvDt, 
                            nvTax,
                            nvValue,
                            nvDocType,
                            nvReason
                        }
                    }
                }
            };

            Content = Main;
            BackgroundImage = "dashboard_bg.png";
        }
    }
}
