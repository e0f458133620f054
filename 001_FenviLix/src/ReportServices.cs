/*
 * Fetches the dealer's reports through App.SapClient.WhereAsync. Each method builds an OData
 * $filter string from its arguments and the static DealerInfo fields, then adjusts the returned
 * records in place and returns them as a list. Most date fields are shifted by 330 minutes (5.5
 * hours), and numeric text is rounded to whole numbers. Any exception from the query or the
 * adjustments is caught. The method then shows a dialog tagged with an ErrorCode, sets a Values
 * flag in some methods, and returns null. Callers must treat null as failure, not as an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenviLix.Models;

namespace FenviLix
{
    public class ReportServices
    {
        public static async Task<List<PendingResult>> getPendingOrders(DateTime fromDate, DateTime toDate)
        {
            // Both dates are sent with the literal time T00:00:00, so only their day part matters.
            // The dealer code is spliced between single quotes as it stands.
            var filter = @"ItOutSet?$filter=Kunnr eq '" + DealerInfo.dealerCode + "' and DistrChnl eq '10' and SoSign eq 'I' and SoOption eq 'BT' " +
                         " and SoLow eq " +" datetime'" +
               fromDate.ToString("yyyy-MM-ddT00:00:00") + "' and SoHigh eq datetime'" +
               toDate.ToString("yyyy-MM-ddT00:00:00") + "'";

            try
            {
                // ConfigureAwait(false) lets the loop and the return continue without going back
                // to the caller's synchronisation context.
                var results = await App.SapClient.WhereAsync<PendingResult>(filter).ConfigureAwait(false);
                foreach (var pendingOrder in results)
                {
                    // Shifting by 330 minutes and then taking .Date can move the day. A value at
                    // 18:30 becomes midnight of the next day and keeps that day. A value at 18:29
                    // stays on its own day, with time zero.
                    pendingOrder.ZposDate = pendingOrder.ZposDate.AddMinutes(330);
                    pendingOrder.ZposDate = pendingOrder.ZposDate.Date;
                    // Keeps the text before the first dot, so "12.000" becomes "12". Text with no
                    // dot is unchanged.
                    pendingOrder.Kwmeng = pendingOrder.Kwmeng.Split('.')[0];
                }
                // Cleared only after every record is adjusted, so an exception part-way leaves the
                // flag set by the catch.
                Values.order_error = false;
                return results.ToList();
            }
            catch (Exception) {
                Values.order_error = true;
                DialogService.ShowServiceError(ErrorCode.ORDERS, "Something went wrong, Please refresh page!");
                return null;
          
            }
        }
        public static async Task<List<AccountDetail>> getAccountDetails(DateTime fromDate, DateTime toDate)
        {
            // Asks for records dated exactly on either endpoint, not the span between them. Both
            // dates are formatted as yyyyMMdd.
            string filter = "OPEN_BAL?$filter=COMPANY_CODE eq 'APIL' and KUNNR eq '" + DealerInfo.dealerCode + "' and (DATE eq '" + fromDate.ToString("yyyyMMdd") +
                         "' or DATE eq '" + toDate.ToString("yyyyMMdd") + "')";
        
            try
            {
                var results = await App.SapClient.WhereAsync<AccountDetail>(filter).ConfigureAwait(false);
                return results.ToList();
            }
            catch (Exception e) {
                Values.account_error = true;
                DialogService.ShowServiceError(ErrorCode.ACCOUNT_DETAIL,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<Account>> getAccountStatement(DateTime fromDate, DateTime toDate)
        {
            var filter = @"DETAILS?$filter=COMPANY_CODE eq 'APIL' and KUNNR eq '" + DealerInfo.dealerCode + "' and (DATE eq '" + fromDate.ToString("yyyyMMdd") +
                     "' or DATE eq '" + toDate.ToString("yyyyMMdd") + "')";
            try
            {
                var results = await App.SapClient.WhereAsync<Account>(filter).ConfigureAwait(false);
                foreach (Account item in results)
                {
                    // LastUpdated stamps each item with the device clock at fetch time.
                    item.LastUpdated = DateTime.Now;
                    item.DOC_DATE = item.DOC_DATE.AddMinutes(330);
                }
                Values.account_error = false;
                return results.ToList();
            }
            catch (Exception e) {
                Values.account_error = true;
                DialogService.ShowServiceError(ErrorCode.ACCOUNT_STATEMENT,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<SalesReport>> getSalesReport(string channel, int month, string dealerCode)
        {
            var filter = "";

            // "All" is compared case-sensitively and asks for channels 10 and 20 together. Any
            // other value is sent as a single channel. The year is always the current one, and
            // month is zero-padded, so 3 becomes "03".
            if (channel.Equals("All"))
                filter = "SALES_REPORT?$filter= Month eq '" + month.ToString("00") + "' and Year eq '" + DateTime.Now.Year + "' and Kunnr eq '" + dealerCode + "' and (Vtweg eq '10' or Vtweg eq '20')";
            else
                filter = "SALES_REPORT?$filter= Month eq '" + month.ToString("00") + "' and Year eq '" + DateTime.Now.Year + "' and Kunnr eq '" + dealerCode + "' and Vtweg eq '" + channel + "'";
            try {
                var results = await App.SapClient.WhereAsync<SalesReport>(filter).ConfigureAwait(false);
                foreach (var salesReport in results)
                {
                    salesReport.LastUpdated = DateTime.Now;
                    salesReport.MtdLy = Math.Round(System.Convert.ToDouble(salesReport.MtdLy)).ToString();
                    salesReport.MtdLyVal = Math.Round(System.Convert.ToDouble(salesReport.MtdLyVal)).ToString();
                    salesReport.MtdTy = Math.Round(System.Convert.ToDouble(salesReport.MtdTy)).ToString();
                    salesReport.MtdTyVal = Math.Round(System.Convert.ToDouble(salesReport.MtdTyVal)).ToString();
                    salesReport.YtdLy = Math.Round(System.Convert.ToDouble(salesReport.YtdLy)).ToString();
                    salesReport.YtdLyVal = Math.Round(System.Convert.ToDouble(salesReport.YtdLyVal)).ToString();
                    salesReport.YtdTy = Math.Round(System.Convert.ToDouble(salesReport.YtdTy)).ToString();
                    salesReport.YtdTyVal = Math.Round(System.Convert.ToDouble(salesReport.YtdTyVal)).ToString();
                }
                return results.ToList();
            } catch (Exception e) {
                Values.sales_error = true;
                DialogService.ShowServiceError(ErrorCode.SALES_REPORT,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<Schemes>> getSchemes(string monthYear)
        {
            // The query filters by dealer code alone.
            string filter = "V_SCHEMES_PORTAL?$filter=DEALER_CODE eq '" + DealerInfo.dealerCode + "'";
            try {
                var results = await App.SapClient.WhereAsync<Schemes>(filter).ConfigureAwait(false);
                foreach (var scheme in results)
                {
                    // Both validity dates are shifted by 330 minutes with their time kept, unlike
                    // pending orders, which are cut to the day.
                    scheme.EFFECTIVE_DATE = scheme.EFFECTIVE_DATE.AddMinutes(330);
                    scheme.EXPIRY_DATE = scheme.EXPIRY_DATE.AddMinutes(330);
                    scheme.LastUpdated = DateTime.Now;
                }
                return results.ToList();
            }catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.SALES_REPORT,"Something went wrong, Please refresh page!");
                return null;
            }
        }

        public static async Task<List<SchemeDetail>> getSchemeDetail(string schemeId)
        {
            // schemeId is placed between quotes unchanged.
            string filter = "SCH_EARNED_CONDONED?$filter=SCHEME_ID eq '" + schemeId + "' and DEALER_CODE eq '" + DealerInfo.dealerCode + "'";
            try {
                var results = await App.SapClient.WhereAsync<SchemeDetail>(filter).ConfigureAwait(false);
                foreach (var dt in results)
                {
                    dt.SCH_UPDATED_DATE = dt.SCH_UPDATED_DATE.AddMinutes(330);
                    // Uses the same parse-and-round rule as the sales report figures, so a
                    // non-numeric value fails the whole list.
                    dt.EARNED = Math.Round(System.Convert.ToDouble(dt.EARNED)).ToString();
                    dt.CONDONE = Math.Round(System.Convert.ToDouble(dt.CONDONE)).ToString();
                }
                return results.ToList();
            } catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.SALES_REPORT,"Something went wrong, Please refresh page!");
                return null;
            }
        }

        public static async Task<List<DebitNote>> getDebitNotes(DateTime fromDate, DateTime toDate)
        {
            // Debit and credit notes both query ADJDOCDATA and differ only in SD_DOC_CAT: 'P'
            // here, 'O' in getCreditNotes. Material returns query ADJDOCDETAILS with 'O' and
            // BILLCATEG 'L'.
            string filter = "ADJDOCDATA?$filter= PARTNER_ROLE eq 'RG' and DATE_FROM eq datetime'" + fromDate.ToString("yyyy-MM-ddT00:00:00") +
                            "' and DATE_TO eq datetime'" + toDate.ToString("yyyy-MM-ddT00:00:00") + "'and SD_DOC_CAT eq 'P' and BILLCATEG eq 'A' and SKU_CODE eq '' and KUNNR eq '" + DealerInfo.dealerCode + "'";
            try {
                var results = await App.SapClient.WhereAsync<DebitNote>(filter).ConfigureAwait(false);
                foreach (var dt in results)
                {
                    // The comparison uses the unshifted date. Dates earlier than
                    // Values.VALIDATION_DATE are replaced by the current time and not shifted.
                    // Later dates get the 330-minute shift.
                    if (dt.REFERENCE_DT < Values.VALIDATION_DATE)
                    {
                        dt.REFERENCE_DT = DateTime.Now;
                    }
                    else
                    {
                        dt.REFERENCE_DT = dt.REFERENCE_DT.AddMinutes(330);
                    }
                    dt.BILLDATE = dt.BILLDATE.AddMinutes(330);
                    dt.LastUpdated = DateTime.Now;
                    // NETVALUE is rounded like the other report amounts, so a non-numeric value
                    // sends the call to the catch.
                    dt.NETVALUE = Math.Round(System.Convert.ToDouble(dt.NETVALUE)).ToString();
                }
                return results.ToList();
            } catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.DEBIT_NOTES,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<CreditNote>> getCreditNotes(DateTime fromDate, DateTime toDate)
        {
            string filter = "ADJDOCDATA?$filter= PARTNER_ROLE eq 'RG' and DATE_FROM eq datetime'" + fromDate.ToString("yyyy-MM-ddT00:00:00") +
                            "' and DATE_TO eq datetime'" + toDate.ToString("yyyy-MM-ddT00:00:00") + "'and SD_DOC_CAT eq 'O' and BILLCATEG eq 'A' and SKU_CODE eq '' and KUNNR eq '" + DealerInfo.dealerCode + "'";
            try {
                var results = await App.SapClient.WhereAsync<CreditNote>(filter).ConfigureAwait(false);
                foreach (var dt in results)
                {
                    dt.BILLDATE = dt.BILLDATE.AddMinutes(330);
                    dt.REFERENCE_DT = dt.REFERENCE_DT.AddMinutes(330);
                    dt.LastUpdated = DateTime.Now;
                    dt.NETVALUE = Math.Round(System.Convert.ToDouble(dt.NETVALUE)).ToString();
                }
                return results.ToList();
            } catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.CREDIT_NOTES,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<MaterialReturn>> getMaterialReturn(DateTime fromDate, DateTime toDate)
        {
            string filter = "ADJDOCDETAILS?$filter= PARTNER_ROLE eq 'RG' and DATE_FROM eq datetime'" + fromDate.ToString("yyyy-MM-ddT00:00:00") +
                            "' and DATE_TO eq datetime'" + toDate.ToString("yyyy-MM-ddT00:00:00") + "'and SD_DOC_CAT eq 'O' and BILLCATEG eq 'L' and SKU_CODE eq '' and KUNNR eq '" + DealerInfo.dealerCode + "'";

            try {
                var results = await App.SapClient.WhereAsync<MaterialReturn>(filter).ConfigureAwait(false);
                foreach (var dt in results)
                {
                    dt.BILLDATE = dt.BILLDATE.AddMinutes(330);
                    dt.REFERENCE_DT = dt.REFERENCE_DT.AddMinutes(330);
                    dt.LastUpdated = DateTime.Now;
                    dt.NETVALUE = Math.Round(System.Convert.ToDouble(dt.NETVALUE)).ToString();
                    dt.QUANTITY = Math.Round(System.Convert.ToDouble(dt.QUANTITY)).ToString();
                }
                return results.ToList();
            } catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.MATERIAL_RETURN,"Something went wrong, Please refresh page!");
                return null;
            }
        }
        public static async Task<List<BlankCheque>> getBlankCheques()
        {

            // Filters by dealer code only, with no date range.
            string filter = "BLANKCHEQUE?$filter=KUNNR eq '" + DealerInfo.dealerCode + "'";
            try {
                var results = await App.SapClient.WhereAsync<BlankCheque>(filter).ConfigureAwait(false);
                foreach (var bc in results)
                {
                    bc.LastUpdated = DateTime.Now;
                }
                return results.ToList();
            }catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.BLANK_CHEQUE_REPORT,"Something went wrong, Please refresh page!");
                return null;
            }
        }

        public static async Task<List<InBillSchemes>> getInBillSchemes()
        {
            // Keyed by DealerInfo.plantCode, sent as SALES_OFFICE, and by today's date instead of
            // the dealer code.
            var filter = @"ITEM_DETAILS?$filter=CUSTOMER_GROUP eq '01' and DATE eq datetime'" + DateTime.Now.ToString("yyyy-MM-ddT00:00:00") +
                         "' and DIST_CHANNEL eq '10' and SALES_OFFICE eq '" + DealerInfo.plantCode + "' and SALES_ORG eq '1000'";
            try {
                // Awaited without ConfigureAwait(false), so the rest of the method resumes on the
                // caller's context.
                var results = await App.SapClient.WhereAsync<InBillSchemes>(filter);
                foreach (InBillSchemes schemes in results)
                {
                    schemes.VALID_FROM = schemes.VALID_FROM.AddMinutes(330);
                    schemes.VALID_TO = schemes.VALID_TO.AddMinutes(330);
                }
                return results.ToList();
            } catch (Exception e) {
                DialogService.ShowServiceError(ErrorCode.BLANK_CHEQUE_REPORT,"Something went wrong, Please refresh page!");
                return null;
            }
        }



        public static async Task<List<InBill>> GetInBillForOderAsync(string productCode, string shadeCode)
        {
            var filter = @"inbill_item?$filter= CustomerGroup eq '01' and Date eq datetime'" + DateTime.Now.ToString("yyyy-MM-ddT00:00:00") +
                         "' and DistChannel eq '10' and SalesOffice eq '" + DealerInfo.plantCode + "' and SalesOrg eq '1000' and ProdCode eq '" + productCode + "' and ShadeCode eq '" + shadeCode + "'";

            try
            {
                var results = await App.SapClient.WhereAsync<InBill>(filter);
                foreach (InBill bill in results)
                {
                    bill.ValidFrom = bill.ValidFrom.AddMinutes(330);
                    bill.ValidTo = bill.ValidTo.AddMinutes(330);
                }
                // Keeps only entries valid right now, with both bounds inclusive and compared
                // after the shift. An entry valid until 10:00 is kept at exactly 10:00 and dropped
                // a moment later. DateTime.Now is read again for each check.
                return results.Where(inbill=>inbill.ValidTo>= DateTime.Now && inbill.ValidFrom <= DateTime.Now ).ToList();
            }catch(Exception e)
            {
                DialogService.ShowServiceError(ErrorCode.BLANK_CHEQUE_REPORT, "Something went wrong, Please refresh page!");
                return null;
            }



        }




    }
}
