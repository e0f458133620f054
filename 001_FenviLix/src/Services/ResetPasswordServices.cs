/*
 * Sends dealer check, OTP generation and password reset requests through App.SapClient and returns
 * the ResponseModel or its status flag. The check and OTP calls put dealer code and mobile number
 * into the query string; reset posts a JSON body built by ResetPassword. Each call catches any
 * exception and returns null or false, so callers must handle those values as failure.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FenviLix.Models.Password;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FenviLix.Services
{
	class ResetPasswordServices
	{
		public static async Task<ResponseModel> checkDealer(string dealerCode, string mobileNumber)
		{
			// Values are appended as given, e.g. D1 and 99 produce
			// checkDealer?dealerCode=D1&mobileNumber=99.
			string url = "checkDealer?dealerCode=" + dealerCode + "&mobileNumber=" + mobileNumber;
			try
			{
				ResponseModel hApi = await App.SapClient.WhereAsyncHybris<ResponseModel>(url, new CancellationToken()).ConfigureAwait(false);
				return hApi;
			}
			catch(Exception e)
			{
				return null;
			}

		}

		public static async Task<bool> generateOTP(string dealerCode,string mobileNumber)
		{
			string url = "generateOTP?dealerCode=" + dealerCode + "&mobileNumber=" + mobileNumber;
			try
			{
				ResponseModel hApi = await App.SapClient.WhereAsyncHybris<ResponseModel>(url, new CancellationToken()).ConfigureAwait(false);
				// A null response throws on .status, and the catch below turns that into false
				// like any other failure.
				return hApi.status;
			}
			catch (Exception e)
			{
				return false;
			}

		}

		public static async Task<ResponseModel> resetPassword(string dealerCode, string OTP, string pwd,string confPwd)
		{
			string requestUrl = "resetPassword";
			string requestBody = ResetPasswordServices.ResetPassword(dealerCode, OTP, pwd,confPwd);


			try
			{
				ResponseModel hApi = await App.SapClient.PostAsyncHybris<ResponseModel>(requestUrl, requestBody, new CancellationToken()).ConfigureAwait(false);
				return hApi;
			}
			catch(Exception e)
			{
				return null;
			}

		}

		private static string JsonEscape(string value)
		{
			// JsonConvert.ToString yields a quoted, escaped literal; trimming the first and last
			// characters keeps only the content, e.g. a"b becomes a\"b.
			string quoted = JsonConvert.ToString(value ?? "");
			return quoted.Substring(1, quoted.Length - 2);
		}

		/// <summary>
		/// Builds the JSON body by string joining, with each value escaped for JSON; a null value
		/// becomes an empty string.
		/// </summary>
		public static string ResetPassword(string dealerCode, string OTP, string pwd,string confPwd)
		{
			string body = "";
			
					body = "{\"dealerCode\":\"" + JsonEscape(dealerCode) +
						"\",\"pwd\":\"" + JsonEscape(pwd) +
						 "\",\"confirmPwd\":\"" + JsonEscape(confPwd) +
						"\",\"otp\":\"" + JsonEscape(OTP) + "\"}";
			



			return body;
		}

	}



	public class ResponseModel
	{
		public bool status { get; set; }
		public string message { get; set; }
	}
}
