/*
 * Pairs a dealer code with one payment term's code, name and description, all held as strings.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class PaymentTerms
    {
        public string DEALERCODE { get; set; }
        public string paymentTermCode { get; set; }
        public string paymentTermName { get; set; }
        public string paymentTermDesc { get; set; }

    }
}
