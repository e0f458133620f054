/*
 * Carries opening and closing balances and the debit and credit totals, each as a string.
 */
namespace FenviLix
{
    public class AccountDetail
    {
        public string OPENING_BAL { get; set; }
        public string CLOSING_BAL { get; set; }
        public string TOTAL_DEBIT { get; set; }
        public string TOTAL_CREDIT { get; set; }
    }
}
