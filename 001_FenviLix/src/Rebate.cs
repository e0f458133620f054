/*
 * One rebate amount for a dealer, material, channel and sales organisation, with its unit price
 * and unit of measure. RebateRoot wraps a list of them in a single rebates property.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class Rebate
    {
        public double amount { get; set; }
        public string channel { get; set; }
        public string dealerCode { get; set; }
        public string material { get; set; }
        public double priUnit { get; set; }
        public string sal_org { get; set; }
        public string stpCode { get; set; }
        public string unitOfMeasure { get; set; }
    }

    public class RebateRoot
    {

        public List<Rebate> rebates { get; set; }
    }

}
