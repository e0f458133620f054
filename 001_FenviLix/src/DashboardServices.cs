/*
 * Fetches a dealer's dashboard figures through App.SapClient, keyed on the static
 * DealerInfo.dealerCode and territoryCode, which must be set before any call. Each get method
 * builds a $filter query string, awaits WhereAsync, and reduces the rows to a string or a list.
 * Most of them turn a failure into an empty string or null. getDashboard starts five such fetches
 * at once on pool threads, each writing its own property of one shared Dashboard object, and then
 * buckets the overdue rows by due date with the parse* helpers. The JSON-string parsers work on
 * raw arrays rather than typed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace FenviLix

{
	public class DashboardServices
	{
		/// <summary>
		/// Returns the dealer's linked accounts, one entry per distinct dealer code. If the query
		/// or the filtering throws, it passes ErrorCode.PARENT_SISTER to ShowServiceError and
		/// returns null.
		/// </summary>
		public static async Task<List<ParentSister>> getSister()
		{
	
			var url = "DP_DEALER_PARENT_MAPPING?$filter=PARENT_CODE eq '" + DealerInfo.dealerCode + "'";
			try
			{

				var sisters = await App.SapClient.WhereAsync<ParentSister>(url);
				// && binds tighter than ||, so a row is kept when it is a child of this dealer
				// with LOGIN_FLAG "00", or when it is the dealer's own row whatever its flag; a
				// null field in a row throws and lands in the catch.
				var validSisters = sisters.Where(sister => sister.PARENT_CODE.Equals(DealerInfo.dealerCode) && sister.LOGIN_FLAG.Equals("00") || sister.DEALER_CODE.Equals(DealerInfo.dealerCode)).ToList();
				List<ParentSister> nonDuplicated = parseParentSister(validSisters);
				return nonDuplicated;
			}
			catch
			{

				DialogService.ShowServiceError(ErrorCode.PARENT_SISTER, "Something went wrong, Please refresh page!");
				return null;
			}
		}

		/// <summary>
		/// Removes duplicate dealer codes and keeps the first-seen order, so rows A, B, A give A,
		/// B. Each result is a new object holding only DEALER_CODE and the current
		/// Preferences.username, and every other field of the source rows is dropped. The inner
		/// scan makes this quadratic in the row count.
		/// </summary>
		private static List<ParentSister> parseParentSister(List<ParentSister> data)
		{
			List<ParentSister> parentSisters = new List<ParentSister>();
			foreach (ParentSister parentSis in data)
			{
				var dealerCode = parentSis.DEALER_CODE;

				bool added = false;
				foreach (ParentSister parSister in parentSisters)
				{
					if (parSister.DEALER_CODE == dealerCode)
					{
						added = true;

					}
				}
				if (!added)
				{
					parentSisters.Add(new ParentSister
					{
						Username = Preferences.username,
						DEALER_CODE = dealerCode
					});
				}

			}
			return parentSisters;
		}

		/// <summary>
		/// Looks up attribute rows for the dealer code passed in rather than DealerInfo. It stamps
		/// every row's LastLogin with the local time and returns the first row, or null when none
		/// match or the call throws.
		/// </summary>
		public static async Task<Attribs> getAttributes(string DealerCode)
		{
			var url = "Ad_ATTRIBUTES?$filter=Kunnr eq '" + DealerCode + "'";
			try
			{
				var attribs = await App.SapClient.WhereAsync<Attribs>(url);
				foreach (Attribs attr in attribs)
				{
					attr.LastLogin = DateTime.Now;
				}
				return attribs.ElementAtOrDefault(0);
			}
			catch
			{
				DialogService.ShowServiceError(ErrorCode.ATTRIBUTE, "Something went wrong, Please refresh page!");
				return null;
			}
		}

		/// <summary>
		/// Maps the first element of a JSON array onto Attribs by fixed key names. An empty array
		/// throws on the index, and a missing key throws when ToString is called on the null token.
		/// </summary>
		static Attribs parseAttributes(string json)
		{

			JObject obj = JObject.Parse(JArray.Parse(json)[0].ToString());

			Attribs attribs = new Attribs()
			{
				DealerCode = obj["Dealercode"].ToString(),
				TerritoryCode = obj["Territory"].ToString(),
				CompanyCode = obj["Companycode"].ToString(),
				Name = obj["Name"].ToString(),
				State = obj["State"].ToString(),
				AccountGroup = obj["Accountgroup"].ToString(),
				PaymentTerm = obj["Paymentterm"].ToString(),
				Region = obj["Region"].ToString(),
				SalesOfficeCode = obj["Salesofficecode"].ToString(),
				ParentCode = obj["Parentcode"].ToString(),
				PlantCode = obj["Plantcode"].ToString(),
				SalesOrg = obj["Salesorg"].ToString(),
				DistributionChannel = obj["Distrchannel"].ToString(),
				LastLogin = DateTime.Now
			};
			return attribs;
		}

		//blank cheque


		public static async Task<string> getBlankCheque()
		{
			var url = "BLANKCHEQUE?$filter=KUNNR eq '" + DealerInfo.dealerCode + "'";
			try
			{
				var bChecks = await App.SapClient.WhereAsync<BlankCheque>(url).ConfigureAwait(false);
				// Counts only rows whose TERRITORY_ID equals DealerInfo.territoryCode, so no match
				// yields "0" while a failed call yields "".
				return bChecks.Where(s => s.TERRITORY_ID.Equals(DealerInfo.territoryCode)).Count().ToString();
			}
			catch (Exception)
			{
				return "";
			}
		}

		public static async Task<string> getCreditLimit()
		{
			var url = "RETMSG?$filter=IKKBER eq '1000' and IKUNNR eq '" + DealerInfo.dealerCode + "'";
			try
			{
				var credLimit = await App.SapClient.WhereAsync<CreditLimit>(url).ConfigureAwait(false);
				// With no rows, ElementAtOrDefault gives null and the property access throws, so
				// the method returns "" just as it does for a failed call.
				return credLimit.ElementAtOrDefault(0).EKLIMK;
			}
			catch (Exception)
			{
				return "";
			}


		}

		public static async Task<string> getColnPerf()
		{
			var url = "SUP_DEALER_MTDSALES_CH10?$filter=DEALER_CODE eq '" + DealerInfo.dealerCode + "'";
			try
			{
				var clctnPerf = await App.SapClient.WhereAsync<CollectionPerformance>(url).ConfigureAwait(false);
				// Behaves like getCreditLimit on an empty result, and only the first row's CEI is
				// used.
				return clctnPerf.ElementAtOrDefault(0).CEI;
			}
			catch (Exception)
			{
				return "";
			}


		}

		public static async Task<string> getNetOutstanding()
		{
			// The date literal is today's local date at midnight, so only rows for the current day
			// match.
			var url = string.Format("ZNOR_SUMM?$filter=COMPANY_CODE eq 'APIL' and KUNNR eq '{0}' and DATE eq datetime'{1:yyyy-MM-ddT00:00:00}'", DealerInfo.dealerCode, DateTime.Now);
			try
			{
				var netOut = await App.SapClient.WhereAsync<NetOutstanding>(url).ConfigureAwait(false);
				double sum = 0.0;
				foreach (NetOutstanding net in netOut)
				{
					// Each row adds GROSS_OS minus UNCL_CREDIT; rows (1200.4, 200) and (50, 0.1)
					// sum to 1050.3, which Math.Ceiling turns into "1051". No rows gives "0", and
					// an unparseable number gives "".
					sum += double.Parse(net.GROSS_OS) - double.Parse(net.UNCL_CREDIT);
				}
				return Math.Ceiling(sum).ToString();
			}
			catch (Exception)
			{
				return "";
			}

		}

		public static async Task<List<OverDue>> getOverdueList()
		{
			var url = "ZNOR_DETAILS?$filter=COMPANY_CODE eq 'APIL' and (KUNNR eq '" + DealerInfo.dealerCode + "'" + ") and DATE eq datetime'" + DateTime.Now.ToString("yyyy-MM-ddT00:00:00") + "'";
			try
			{
				var overDue = await App.SapClient.WhereAsync<OverDue>(url).ConfigureAwait(false);
				foreach (OverDue od in overDue)
				{
					// Every due date is moved forward 330 minutes (5 h 30 min) before the list is
					// returned, and getDashboard applies the same shift before bucketing.
					od.DUE_DATE = od.DUE_DATE.AddMinutes(330);
				}
				return overDue.ToList();
			}
			catch (Exception)
			{
				return null;
			}

		}

		/// <summary>
		/// Starts five fetches at once, each on a pool thread that blocks on .Result. Each task
		/// writes a different property of the same Dashboard, so no two tasks share a field.
		/// </summary>
		public static async Task<Dashboard> getDashboard()
		{
			Dashboard dashboard = new Dashboard();

			var blankCheque = Task.Factory.StartNew(() =>
			{
				// Only this task catches its own exception. In the other tasks a failure faults
				// the task, the continuation below still runs, and the property stays unset
				// without any error reaching the caller.
				try
				{
					var checks = App.SapClient.WhereAsync<BlankCheque>("BLANKCHEQUE?$filter=KUNNR eq '" + DealerInfo.dealerCode + "'").Result;
					var validChks = checks.Where(s => s.TERRITORY_ID.Equals(DealerInfo.territoryCode));
					dashboard.BlankCheque = validChks.Count().ToString();

				}
				catch (Exception)
				{

				}

			});

			var creditLimit = Task.Factory.StartNew(() =>
			{
				var limits = App.SapClient.WhereAsync<CreditLimit>("RETMSG?$filter=IKKBER eq '1000' and IKUNNR eq '" + DealerInfo.dealerCode + "'").Result;
				dashboard.CreditLimit = limits.ElementAtOrDefault(0).EKLIMK;
			});

			var colPerf = Task.Factory.StartNew(() =>
			{
				var perfs = App.SapClient.WhereAsync<CollectionPerformance>("SUP_DEALER_MTDSALES_CH10?$filter=DEALER_CODE eq '" + DealerInfo.dealerCode + "'").Result;
				dashboard.ColPerf = perfs.ElementAtOrDefault(0).CEI;
			});

			var netOutstanding = Task.Factory.StartNew(() =>
			{
				var url = "ZNOR_SUMM?$filter=COMPANY_CODE eq 'APIL' and KUNNR eq '" + DealerInfo.dealerCode + "' and DATE eq datetime'" + DateTime.Now.ToString("yyyy-MM-ddT00:00:00")+ "'";
				var netOut = App.SapClient.WhereAsync<NetOutstanding>(url).Result;
				double sum = 0.0;
				foreach (NetOutstanding net in netOut)
				{
					sum += double.Parse(net.GROSS_OS) - double.Parse(net.UNCL_CREDIT);
				}
				dashboard.NetOutstanding = Math.Ceiling(sum).ToString();
			});

			var overDueMethod = Task.Factory.StartNew(() =>
			{
				var url = "ZNOR_DETAILS?$filter=COMPANY_CODE eq 'APIL' and (KUNNR eq '" + DealerInfo.dealerCode + "'" + ") and DATE eq datetime'" + DateTime.Now.ToString("yyyy-MM-ddT00:00:00") + "'";
				var overDue = App.SapClient.WhereAsync<OverDue>(url).Result.ToList();
				foreach (OverDue od in overDue)
				{
					od.DUE_DATE = od.DUE_DATE.AddMinutes(330);
				}
				// All three totals come from the same shifted list: due before today, due on or
				// before today, and due within seven days.
				dashboard.OverDueAmt = parseOverdueAmt(overDue);
				dashboard.TodayAmtDue = parseTodayAmt(overDue);
				dashboard.AmountDue7 = parseAmountDue7(overDue);
			});


			var tasks = new Task[] { blankCheque, creditLimit, colPerf, netOutstanding, overDueMethod };

			// The continuation runs once all five tasks finish, faulted or not, and stamps
			// LastUpdated. Its return value is ignored because the method returns the same
			// dashboard instance.
			await Task.Factory.ContinueWhenAll(tasks, (finalTask) =>
			{
				dashboard.LastUpdated = DateTime.Now;
				return dashboard;

			});

			return dashboard;
		}

		/// <summary>
		/// Counts array elements whose TERRITORY_ID matches DealerInfo.territoryCode and returns
		/// the count as a string, giving "0" for an empty array or when nothing matches.
		/// </summary>
		static string parseBlankCheque(string json)
		{
			var array = JArray.Parse(json);
			string count = "0";
			int blnkchqCount =0;
			if (array.Count == 0)
			{
				return count;
			}
			else
			{
				foreach (var obj in array)
				{
					if (obj["TERRITORY_ID"].ToString() == DealerInfo.territoryCode)
					{
						count = (blnkchqCount += 1).ToString();
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Returns the first element's EKLIMK as text, or "0" for an empty array.
		/// </summary>
		static string parseCreditLimit(string json)
		{
			var array = JArray.Parse(json);
			string creditLimit = "0";
			if (array.Count == 0)
			{
				return creditLimit;
			}
			else
			{
				var obj = JObject.Parse(array[0].ToString());
				creditLimit = obj["EKLIMK"].ToString();
				return creditLimit;
			}
		}

		/// <summary>
		/// Sends the first element's CEI through double.Parse and back to text, which normalises
		/// the number's text, for example by dropping trailing zeros. An empty array gives "0".
		/// </summary>
		static string parseColcPerf(string json)
		{
			JArray array = JArray.Parse(json);
			string colcPerf = "0";
			if (array.Count == 0)
			{
				return colcPerf;
			}
			else
			{
				var obj = JObject.Parse(array[0].ToString());
				colcPerf = double.Parse(obj["CEI"].ToString()).ToString();
				return colcPerf;
			}
		}

		/// <summary>
		/// Uses only the first element, taking GROSS_OS minus UNCL_CREDIT rounded to the nearest
		/// whole number rather than up. An empty array gives "0".
		/// </summary>
		static string parseNetOutstanding(string json)
		{
			var array = JArray.Parse(json);
			string sum = "0";
			if (array.Count == 0) { return sum; }
			else
			{
				var obj = JObject.Parse(array[0].ToString());
				sum = Math.Round(double.Parse(obj["GROSS_OS"].ToString()) - double.Parse(obj["UNCL_CREDIT"].ToString())).ToString();
				return sum;
			}

		}

		//overdue information 
		public static string parseOverdueAmt(List<OverDue> data)
		{
			// Sums OUTSTANDING_AMOUNT for rows due strictly before today's midnight and rounds the
			// total up.
			double amt = 0.0;
			DateTime today = DateTime.Now.Date;
			foreach (var od in data)
			{
				if (od.DUE_DATE < today)
				{
					var out_amt = double.Parse(od.OUTSTANDING_AMOUNT);
					amt = amt + out_amt;
				}
			}
			return Math.Ceiling(amt).ToString();
		}

		/// <summary>
		/// Works like parseOverdueAmt but uses &lt;=, so the total covers both overdue rows and
		/// rows due at today's midnight. For example, 100.2 due yesterday and 50 due today give an
		/// overdue total of "101" and a today total of "151".
		/// </summary>
		public static string parseTodayAmt(List<OverDue> data)
		{
			double amt = 0.0;
			DateTime today = DateTime.Now.Date;
			foreach (var od in data)
			{
				if (od.DUE_DATE <= today)
				{
					var out_amt = double.Parse(od.OUTSTANDING_AMOUNT);
					amt = amt + out_amt;
				}
			}
			return Math.Ceiling(amt).ToString();
		}

		/// <summary>
		/// The cutoff is midnight seven days ahead and there is no lower bound, so this total also
		/// includes everything already overdue. Adding 20 due in five days to the example above
		/// gives "171".
		/// </summary>
		public static string parseAmountDue7(List<OverDue> data)
		{
			double amt = 0.0;
			DateTime next7 = DateTime.Now.AddDays(7).Date;
			foreach (var od in data)
			{
				if (od.DUE_DATE <= next7)
				{
					var out_amt = double.Parse(od.OUTSTANDING_AMOUNT);
					amt = amt + out_amt;
				}
			}
			return Math.Ceiling(amt).ToString();
		}
	}
}
