/*
 * Queries the SAP client for a dealer's colour complaints, product complaints and DHCIssue records
 * within a date range, and parses the same types from JSON array strings. Each get method builds a
 * filtered query from DealerInfo.dealerCode and the two dates, then adjusts times where needed. On
 * any failure a get method sets Values.order_error, shows an ORDERS error dialog and returns null.
 * The parse methods have no error handling, so a missing key or an unparsable date throws to the
 * caller and no partial list comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;
using SQLite;
using FenviLix.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;

namespace FenviLix
{
    public class Complaints_Services
    {
        public async static Task<List<ColorComplaints>> getColorComplaints(DateTime dtFrom,DateTime dtTo)
        {
            // The DATE filter is 'IBT' followed by the from date and then the to date, each as
            // yyyyMMdd with no separator: 16 digits, with times of day dropped.
            var url = @"COMPLAINT_DETAILS?$filter=NO_OF_RECORDS eq 0 and PROCESS_TYPE eq 'ZCWC' and " +
                "DEALER eq '" + DealerInfo.dealerCode + "' " +
                " and DATE eq 'IBT" + dtFrom.ToString("yyyyMMdd") + dtTo.ToString("yyyyMMdd") + "'";
            try
            {
                // The token's source is neither kept nor cancelled, so the request cannot be
                // cancelled from here.
                var cancellationToken = new CancellationTokenSource().Token;
                var complaints = await App.SapClient.WhereAsync<ColorComplaints>(url, cancellationToken);
                foreach(ColorComplaints item
                    in complaints)
                {
                    // Convert.ToDateTime turns a null close date into DateTime.MinValue and throws
                    // on text it cannot parse, which sends the whole call to the catch. The shift
                    // adds 5 h 30 min, so 10:00 becomes 15:30.
                    DateTime date = Convert.ToDateTime(item.ACT_CLOSE_DATE);
                    date = date.AddMinutes(330);
                    // Written back in the current culture's default date format, not the server's
                    // original text.
                    item.ACT_CLOSE_DATE = date.ToString();
                }
                return complaints.ToList<ColorComplaints>();
            }
            catch (Exception e)
            {
                // Colour complaint failures use the same flag and dialog code as orders.
                Values.order_error = true;
                DialogService.ShowServiceError(ErrorCode.ORDERS, "Something went wrong, Please refresh page!");
                return null;
            }
           
        }

        /// <summary>
        /// Applies the same 330-minute close-date shift as getColorComplaints. Every listed key
        /// must be present, or ToString on the missing token throws.
        /// </summary>
        public static List<ColorComplaints> parseColorComplaints(string json)
        {
            List<ColorComplaints> colorComplaints = new List<ColorComplaints>();
           
            foreach (JToken item in JArray.Parse(json))
            {
                DateTime date = Convert.ToDateTime(item["ACT_CLOSE_DATE"].ToString());
                date = date.AddMinutes(330);
                colorComplaints.Add(new ColorComplaints
                {
                    COMPLAINT_NO = item["COMPLAINT_NO"].ToString(),
                    FAULTY_PRODUCT = item["FAULTY_PRODUCT"].ToString(),
                    COMPLAINT_REMARKS = item["COMPLAINT_REMARKS"].ToString(),
                    EXT_REF_DATE = item["EXT_REF_DATE"].ToString(),
                    EXT_REF_NO = item["EXT_REF_NO"].ToString(),
                    STATUS_DATE = item["STATUS_DATE"].ToString(),
                    STATUS = item["STATUS"].ToString(),
                    COMPLAINT_DESC = item["COMPLAINT_DESC"].ToString(),
                    COMPLAINT_DATE = item["COMPLAINT_DATE"].ToString(),
                    COMP_DATE = item["COMP_DATE"].ToString(),
                    BMARK_DATE = item["BMARK_DATE"].ToString(),
                    ACT_CLOSE_DATE =  date.ToString(),
                    COMPLAINT_TIME = item["COMPLAINT_TIME"].ToString(),
                    ADDRESS = item["ADDRESS"].ToString(),
                    CITY = item["CITY"].ToString(),
                    PINCODE = item["PINCODE"].ToString(),
                    CN_NO = item["CN_NO"].ToString(),
                    CN_DT = item["CN_DT"].ToString(),
                    CN_AMT = item["CN_AMT"].ToString(),
                    CURRENCY = item["CURRENCY"].ToString(),
                    DEALER = item["DEALER"].ToString(),
                    NO_OF_RECORDS = Convert.ToInt32(item["NO_OF_RECORDS"].ToString()),
                    PROCESS_TYPE = item["PROCESS_TYPE"].ToString(),
                    DATE = item["DATE"].ToString()
                });
            }

            return colorComplaints;
        }
        public async static Task<List<ProductComplaints>> getProductComplaints(DateTime dtFrom, DateTime dtTo)
        {
            // The DATE filter uses the same IBT-plus-two-dates encoding. The $select list limits
            // which fields the service returns on each result.
            var url = @"PRODUCT_DETAILS?$filter= Dealer eq '" + DealerInfo.dealerCode + "' and ProcessType eq 'ZINT' and NoOfRecords eq 05 and Date eq 'IBT" + dtFrom.ToString("yyyyMMdd") + dtTo.ToString("yyyyMMdd") + "' &$select=ComplaintNo,ComplaintDate, ComplaintDesc, Status, BmarkDate, ActCloseDate, CnNo, CnDt, CnAmt";
            try
            {
                var productComplaints = await App.SapClient.WhereAsync<ProductComplaints>(url);
                foreach (ProductComplaints item
                    in productComplaints)
                {
                    // ComplaintDate is already a DateTime here, so it is shifted directly, for
                    // example 09:15 to 14:45.
                    item.ComplaintDate = item.ComplaintDate.AddMinutes(330);
                }
                return productComplaints.ToList<ProductComplaints>();
            }
            catch (Exception e)
            {
                Values.order_error = true;
                DialogService.ShowServiceError(ErrorCode.ORDERS, "Something went wrong, Please refresh page!");
                return null;
            }
         
        }
        public static List<ProductComplaints> parseProductComplaints(string json)
        {
            List<ProductComplaints> productComplaints = new List<ProductComplaints>();
            foreach (JToken item in JArray.Parse(json))
            {
                // Unlike getProductComplaints, no 330-minute shift is applied to ComplaintDate
                // here.
                DateTime date = Convert.ToDateTime(item["ComplaintDate"].ToString());
                productComplaints.Add(new ProductComplaints
                {
                    ComplaintNo = item["ComplaintNo"].ToString(),
                    ComplaintDate = date,
                    ComplaintDesc = item["ComplaintDesc"].ToString(),
                    Status = item["Status"].ToString(),
                    BmarkDate = item["BmarkDate"].ToString(),
                    ActCloseDate = item["ActCloseDate"].ToString(),
                    CnNo = item["CnNo"].ToString(),
                    CnDt = item["CnDt"].ToString(),
                    CnAmt = item["CnAmt"].ToString(),                
                });
            }
            return productComplaints;
        }
        public async static Task<List<DHCIssue>> getDHCIssues(DateTime dtFrom,DateTime dtTo)
        {
            var url = @"DEALER_DETAILS?$filter= NO_OF_RECORDS eq 5 and DEALER eq '" + DealerInfo.dealerCode + "' and DATE eq 'IBT" + dtFrom.ToString("yyyyMMdd") + dtTo.ToString("yyyyMMdd") + "'";
            try
            {
                // No time adjustment is made to issue dates on this path.
                var issues = await App.SapClient.WhereAsync<DHCIssue>(url);
                return issues.ToList<DHCIssue>();
            }
            catch (Exception e)
            {
                Values.order_error = true;
                DialogService.ShowServiceError(ErrorCode.ORDERS, "Something went wrong, Please refresh page!");
                return null;
            }
            
        }
        public static List<DHCIssue> parseIssues(string json)
        {
            List<DHCIssue> dhcIssues = new List<DHCIssue>();
            foreach (JToken item in JArray.Parse(json))
            {
                // All four date fields must be present and parsable; otherwise the method throws.
                DateTime raisedOn = Convert.ToDateTime(item["RAISEDON"].ToString());
                DateTime visitDate = Convert.ToDateTime(item["VISIT_DATE"].ToString());
                DateTime bmClosureDate = Convert.ToDateTime(item["BM_CLOSURE_DATE"].ToString());
                DateTime closureDate = Convert.ToDateTime(item["CLOSURE_DATE"].ToString());
                dhcIssues.Add(new DHCIssue
                {
                    ISSUE_NO = item["ISSUE_NO"].ToString(),
                    ISSUE_DESCRIPTION = item["ISSUE_DESCRIPTION"].ToString(),
                    RAISEDON =  raisedOn,
                    VISIT_DATE = visitDate,
                    DEALER = item["DEALER"].ToString(),
                    ISSUE_CATEGORY = item["ISSUE_CATEGORY"].ToString(),
                    ISSUE_SUB_CATEGORY = item["ISSUE_SUB_CATEGORY"].ToString(),
                    STATUS = item["STATUS"].ToString(),
                    BM_CLOSURE_DATE = bmClosureDate,
                    CLOSURE_DATE = closureDate,
                    ACTION_TAKEN = item["ACTION_TAKEN"].ToString(),
                    DATE = item["DATE"].ToString(),
                    NO_OF_RECORDS= Convert.ToInt32(item["NO_OF_RECORDS"].ToString())
                });
            }
            return dhcIssues;
        }

    }
}
