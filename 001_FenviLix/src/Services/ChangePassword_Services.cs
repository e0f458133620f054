/*
 * Builds OData-style filter queries for App.SapClient and returns the contact-check and OTP rows
 * it finds. User values have their single quotes doubled before being embedded. On any exception
 * both methods show an alert and return null instead of a list, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenviLix.Models.Password;
using Plugin.Connectivity;
using SQLite;

namespace FenviLix.Services
{
    class ChangePassword_Services
    {

	 public async static Task<List<ContactResult>> checkContactInfo(string dealercode,string contact)
        {
			string query;
            // The EMAIL clause always compares against an empty literal, so only the dealer code
            // and mobile number come from the caller.
            query = "I_OUTPUT?$filter=DEALERCODE eq '"+EscapeFilterValue(dealercode)+"' and MOBILENO eq '" + EscapeFilterValue(contact) + "' and EMAIL eq '" + "" + "'";
            try
            {
				var linqResult_Header = await App.SapClient.WhereAsyncOTP<ContactResult>(query, System.Threading.CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				return linqResult_Header.ToList();           
            }
            catch
            {
                DialogService.ShowServiceError(ErrorCode.ALERT, "Something went wrong, Please refresh page!");
                return null;
            }
        }

        public async static Task<List<OTPResult>> generateOTP(String dealerCode,String contactNo, String emailID)
        {
			string query;
            // VALIDTO, VALIDFROM, OTPINDEX and OTP are always sent as empty literals. KUNNR,
            // MOBILENO and MAILID carry the escaped caller values.
            query = "IT_RETURN?$filter=KUNNR eq '" + EscapeFilterValue(dealerCode) + "' and VALIDTO eq '" + "" + "' and VALIDFROM eq '" + "" + "' and OTPINDEX eq '" + "" + "' and OTP eq '" + "" + "' and MOBILENO eq '" + EscapeFilterValue(contactNo) + "' and MAILID eq '" + EscapeFilterValue(emailID) + "'";
            try
            {
                var linqResult_Header = await App.SapClient.WhereAsyncOTP<OTPResult>(query, System.Threading.CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				return linqResult_Header.ToList();         
                
            }
            catch
            {
                DialogService.ShowServiceError(ErrorCode.ALERT, "Something went wrong, Please refresh page!");
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value cannot close the quoted literal early; for example,
        /// O'Neil becomes O''Neil. A null input stays null, and concatenating null into the query
        /// adds nothing.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
