/*
 * Plain data classes for order traffic: token response shapes, a PSO user's permissions,
 * ship-to-party lookup results, and the request and response of an order update. Apart from
 * ShipToPartyData.ToString, they hold only auto-properties with no logic. Nothing is validated or
 * defaulted, so unset strings and unset lists stay null rather than empty. UpdateOrder nests lists
 * of ErpRemarkData and ErpLineEntryData. STPInfo and UpdateOrderResponse each pair a payload with
 * statusCode and statusMessage strings.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Forms;
using SQLite;

namespace FenviLix.Models.HybrisDataModels
{
    class HybrisToken
    {
        public HybrisToken()
        {
           
        }
    }

    /// <summary>
    /// Mirrors the OAuth 2.0 token response fields, where expires_in is the token lifetime in
    /// seconds; it has no refresh_token.
    /// </summary>
    public class HybrisBearerToken
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public int expires_in { get; set; }

        public string scope { get; set; }
        
    }

    /// <summary>
    /// Same fields as HybrisBearerToken plus refresh_token.
    /// </summary>
    public class HybrisAccessToken
    {
        public string access_token { get; set; }

        public string refresh_token { get; set; }

        public string token_type { get; set; }

        public int expires_in { get; set; }

        public string scope { get; set; }

    }

    /// <summary>
    /// OCCServices.getPSODetails returns one of these. PSODashboard treats a null result together
    /// with Values.invalid_user as an expired session.
    /// </summary>
    public class PSODetails
    {
        public bool isApproveOrder { get; set; }

        public bool isPlaceOrder { get; set; }

        public bool isTrackOrder { get; set; }

        public string psoCode { get; set; }

        public string psoName { get; set; }
    }
    public class ShipToPartyData
    {
        public string cityName { get; set; }
        public string countryName { get; set; }
        public string shipPartyAddress { get; set; }
        public string shipPartyAddress1 { get; set; }
        public string shipPartyAddress2 { get; set; }
        public string shipPartyAddress3 { get; set; }
        public string shipPartyCode { get; set; }
        public string shipPartyName { get; set; }
        public string warehouse { get; set; }

        /// <summary>
        /// Joins code and name with a spaced dash: code "1001" and name "Main Depot" give "1001 -
        /// Main Depot". A null part concatenates as empty, so if both are null the result is " - ".
        /// </summary>
        public override string ToString() 
        {
            return shipPartyCode + " - " + shipPartyName;
        }


    }

    /// <summary>
    /// Wraps a single ShipToPartyData together with the service's status strings.
    /// </summary>
    public class STPInfo
    {
        public ShipToPartyData shipToPartyData { get; set; }

        public string statusCode { get; set; }

        public string statusMessage { get; set; }

    }

    
    public class ErpRemarkData
    {
        public string tdLine { get; set; }

        public string tdFormot { get; set; }
    }

    /// <summary>
    /// One order line. Every value, including quantity, netPrice and deliveryQty, is a string, so
    /// any arithmetic needs parsing first. strainer1 to strainer10 pair with strainerQty1 to
    /// strainerQty10 by suffix, giving ten fixed slots rather than a list.
    /// </summary>
    public class ErpLineEntryData {

        public string vbeln { get; set; }

        public string materialCode { get; set; }

        public string quantity { get; set; }

        public string headerBlock { get; set; }

        public string zIndicator { get; set; }

        public string newzIndicator { get; set; }

        public string posNo { get; set; }

        public string bCode { get; set; }

        public string shadeDesc { get; set; }

        public string strainer1 { get; set; }

        public string strainerQty1 { get; set; }

        public string strainer2 { get; set; }

        public string strainerQty2 { get; set; }

        public string strainer3 { get; set; }

        public string strainerQty3 { get; set; }

        public string strainer4 { get; set; }

        public string strainerQty4 { get; set; }

        public string strainer5 { get; set; }

        public string strainerQty5 { get; set; }

        public string strainer6 { get; set; }

        public string strainerQty6 { get; set; }

        public string strainer7 { get; set; }

        public string strainerQty7 { get; set; }

        public string strainer8 { get; set; }

        public string strainerQty8 { get; set; }

        public string strainer9 { get; set; }

        public string strainerQty9 { get; set; }

        public string strainer10 { get; set; }

        public string strainerQty10 { get; set; }

        public string itemDelvBlock { get; set; }

        public string productCode { get; set; }

        public String shadeCode { get; set; }

        public String baseCode { get; set; }

        public string netPrice { get; set; }

        public string deliveryQty { get; set; }

        public string conditionTyp { get; set; }

        public string actualReleTime { get; set; }

        public string paymentTerm { get; set; }

    }

    /// <summary>
    /// Order update request. contractor/contractorNew and shipToParty/shipToPartyNew hold current
    /// and replacement values side by side, while remarks and line entries travel as nested lists.
    /// </summary>
    public class UpdateOrder {

        public string contractor { get; set; }

        public string contractorNew { get; set; }

        public string dealerCode { get; set; }

        public string distChannelCode { get; set; }

        public string divisionCode { get; set; }

        public string orderNo { get; set; }

        public string salesOrgCode { get; set; }

        public string faxDetl { get; set; }

        public string faxNo { get; set; }

        public string headerDelvBlock { get; set; }

        public string paymentTerms { get; set; }

        public string plantCode { get; set; }

        public string shipToParty { get; set; }

        public string shipToPartyNew { get; set; }

        public string sitePersonName { get; set; }

        public string sitePersonNo { get; set; }

        public string psoName { get; set; }

        public string psoNo { get; set; }

        public string orderReason { get; set; }

        public List<ErpRemarkData> ErpRemarkData { get; set; }

        public List<ErpLineEntryData> entries { get; set; }


    }

    public class OrderDetailNew {
        public string message { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// Pairs statusCode and statusMessage with a list of message/type entries, one OrderDetailNew
    /// per entry.
    /// </summary>
    public class UpdateOrderResponse
    {
        public List<OrderDetailNew> orderDetails { get; set; }
        public string statusCode { get; set; }
        public string statusMessage { get; set; }
    }
}
