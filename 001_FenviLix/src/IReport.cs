/*
 * Declares asynchronous report queries, each bounded by a from date and a to date: account
 * details, account statement, orders and invoice details.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix
{
    /// <summary>
    /// To get the Report data.
    /// </summary>
    public interface IReport
    {
        Task<List<AccountDetail>> getAccountDetails(DateTime fromDate, DateTime toDate);

        Task<List<Account>> getAccountStatement(DateTime fromDate, DateTime toDate);
        Task<List<Order>> getOrders(DateTime fromDate, DateTime toDate);
        Task<List<Invoice>> getInvoiceDetails(DateTime fromDate, DateTime toDate);
    }
}
