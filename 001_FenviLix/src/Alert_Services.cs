/*
 * Fetches notifications for the current dealer from the SAP client, sets each one's date to the
 * moment of fetching, and returns them as a list. Any failure shows an alert error dialog and
 * returns null, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FenviLix
{
    public static class Alert_Services
    {
        public async static Task<List<Alert>> getAlerts()
        {
            var url = "Notification?$filter=Kunnr eq '" + DealerInfo.dealerCode + "'";
            try
            {
                var alerts = await App.SapClient.WhereAsync<Alert>(url).ConfigureAwait(false);
                foreach (Alert item in alerts)
                {
                    item.date = DateTime.Now;
                }

                return alerts.ToList<Alert>();
            }
            catch 
            {
                DialogService.ShowServiceError(ErrorCode.ALERT, "Something went wrong, Please refresh page!");
                return null;
            }
          
           
        }
    }
}
