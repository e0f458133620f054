/*
 * Loads a dealer's profile from the Hybris DealerDetails service and maps the JSON onto a
 * DealerAttributes object. It sets the shared dealer type and default payment term as it goes. It
 * also replaces the local PaymentTerms table with the terms in the response. Both methods write
 * through one static SQLite connection to the "dealerapp" database. Any exception during the fetch
 * or mapping makes the method return null, though shared state set before the failure stays
 * changed.
 */
using Newtonsoft.Json.Linq;
using SQLite;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using FenviLix.Models.HybrisDataModels;
using Newtonsoft.Json;

namespace FenviLix
{
    public class Attribute_Service
    {
        /// <summary>
        /// Opened when the class is first used and shared by both methods.
        /// </summary>
        public static SQLiteConnection defaultConn = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection("dealerapp");
        /// <summary>
        /// The request URL uses username as dealerCode, plus channel. The result carries the login
        /// time in LastLogin.
        /// </summary>
        public async static Task<DealerAttributes> fetchAttribsOnline(string username, string password,string channel)
        {
            DealerAttributes attributes = new DealerAttributes();
            List<PaymentTerms> pmnt = new List<PaymentTerms>();
            try {
                HttpClient dealer = new HttpClient();
                  //Hybris Url
                  string url = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + "DealerDetails?dealerCode=" + username + "&channel=" + channel;

                  HttpResponseMessage response = await dealer.GetAsync(url);
                  // The body is read with Result after the awaited GET, and the HTTP status is not
                  // checked. An error body that isn't valid JSON makes JObject.Parse throw into
                  // the outer catch.
                  string jsonString = response.Content.ReadAsStringAsync().Result;
                  JObject data = JObject.Parse(jsonString);

                     string compCode = (string)data["companyCode"];
                     string state = (string)data["state"];
                     string accGroup = (string)data["accountGroup"];
                    string masterCode = (string)data["masterstrokesCode"];
                    Values.defaultPT = (string)data["paymentTermCode"];
                    string divCode = "";
                    string salesOrgCode = "";
                     try
                     {
                         // Looks for the business line with channel 20, division 01 and sales org
                         // 1000. If none matches, SelectToken returns null, the next line throws,
                         // and the inner catch leaves divCode and salesOrgCode empty.
                         JToken dealerType = data.SelectToken("$.businessLine[?(@.distributionChannelCode == '20' && @.divisionCode == '01' && @.salesOrgCode=='1000')]");
                          divCode = dealerType.SelectToken("divisionCode").ToString();
                          salesOrgCode = dealerType.SelectToken("salesOrgCode").ToString();
                     }
                     catch(Exception e)
                     {
                         DealerInfo.dealerType = "";

                     }
                 

                    // Both codes are filled only by a matching business line, so this is true
                    // exactly when one exists. The type is then also passed to the platform login
                    // service.
                    if (divCode == "01" &&salesOrgCode=="1000")
                    {
                        DealerInfo.dealerType = "PROJECT_SALES";
                        Xamarin.Forms.DependencyService.Get<ILoginInterface>().setDealerType(DealerInfo.dealerType);
                    }
                    else
                    {
                        DealerInfo.dealerType = "";
                    }

                    attributes.Username = username;
                    // dealerCode, territoryCode, dealerName, salesOfficeCode and plantCode have no
                    // defaults. If any of them is absent, ToString on the null token throws and
                    // the method returns null.
                    attributes.dealerCode = data["dealerCode"].ToString();
                    attributes.territoryCode = data["territoryCode"].ToString();
                    attributes.state =  state;
                    // Missing or empty fields fall back to defaults: companyCode "APIL",
                    // accountGroup "0001", and state and masterstrokesCode "".
                    if (compCode == null || compCode.Equals(string.Empty))
                    {
                        attributes.companyCode = "APIL";
                    }
                    else
                    {
                        attributes.companyCode = data["companyCode"].ToString(); 
                    }
                    attributes.dealerName = data["dealerName"].ToString();
                    if (state == null || state.Equals(string.Empty))
                    {
                        attributes.state =  "";
                    }
                    else
                    {
                        attributes.state =  data["state"].ToString();
                    }
                    if (accGroup == null || accGroup.Equals(string.Empty))
                    {
                        attributes.accountGroup = "0001";
                    }
                    else
                    {
                        attributes.accountGroup = data["accountGroup"].ToString();
                    }

                    if (masterCode == null || masterCode.Equals(string.Empty))
                    {
                        attributes.masterstrokesCode = "";
                    }
                    else
                    {
                        attributes.masterstrokesCode = data["masterstrokesCode"].ToString();
                    }


                    attributes.salesOfficeCode = data["salesOfficeCode"].ToString();
                    attributes.plantCode =  data["plantCode"].ToString();
                    attributes.LastLogin = DateTime.Now;
                    JArray PMTERM = JArray.Parse(data.SelectToken("paymentTerms").ToString());
                    // Stored terms for every dealer are removed before the loop. An exception
                    // partway through leaves only the terms inserted so far. Each new row is
                    // tagged with username as DEALERCODE.
                    defaultConn.DeleteAll<PaymentTerms>();
                    for (int i = 0; i < PMTERM.Count; i++)
                    {
                        PaymentTerms term = new PaymentTerms();
                        term.DEALERCODE = username;
                        term.paymentTermCode = PMTERM[i]["pmntTermCode"].ToString();
                        term.paymentTermDesc = PMTERM[i]["pmntTermDesc"].ToString();
                        term.paymentTermName = PMTERM[i]["pmntTermName"].ToString();
                        pmnt.Add(term);
                        defaultConn.Insert(term);
                    }

                    return attributes;
            }
              catch (Exception)
            {


                return null;
            }
        }
        /// <summary>
        /// Appends the given terms without clearing the table first.
        /// </summary>
        public static void setBusinessLinesAndPayments(List<PaymentTerms> pmnt)
        {
            defaultConn.InsertAll(pmnt);
        }





    }
}
