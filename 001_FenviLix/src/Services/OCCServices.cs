/*
 * Builds the relative request paths and JSON bodies for the dealer's back-end calls and hands them
 * to App.SapClient (OCCGet, OCCPost, OCCPostAPC, GetHybrisData, GetHybrisDataList), then reduces
 * each reply to a list, a message, a status, an id or the reply object itself. Every
 * dealer-specific request reads the current account from DealerInfo, and the user paths use uid,
 * so a change of DealerInfo.dealerCode affects the next call. The cart calls read Values.Cart_ID
 * or Values.PSOCart_ID, so the caller must have stored a cart id there, for example one returned
 * by getCartID or createCart, before reading, updating or checking out a cart. Two methods also
 * write shared state: getAllContractorList sets DealerInfo.stpPlant and getPSODetails sets
 * DealerInfo.psoCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenviLix.Models.HybrisDataModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenviLix.Services
{
    /// <summary>
    /// Hybris client: carts and templates under the OCC path (cops/users/{dealer}_01/...), master
    /// data, reports and project-sales orders through the dpservice helpers. Every method returns
    /// null (or 0 / false) when the call fails.
    /// </summary>
    public static class OCCServices
    {
        /// <summary>
        /// The dealer code with "_01" appended, so dealer 0000123456 gives 0000123456_01; it is
        /// recomputed on every read, so it always follows the current DealerInfo.dealerCode.
        /// </summary>
        static string uid { get { return DealerInfo.dealerCode + "_01"; } }

        /// <summary>
        /// Concatenating with "" turns null into an empty string, so Q(null) gives "" rather than
        /// throwing; EscapeDataString then percent-encodes reserved characters, so "A&amp;B"
        /// becomes "A%26B" and cannot split the query.
        /// </summary>
        static string Q(object value)
        {
            return Uri.EscapeDataString(value + "");
        }

        /// <summary>
        /// Passes an empty filter; any exception from the client is caught and becomes null, so a
        /// failed call and an empty reply look the same to callers.
        /// </summary>
        static async Task<T> Get<T>(string resourceUri) where T : class
        {
            try
            {
                return await App.SapClient.GetHybrisData<T>(resourceUri, "");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike Get there is no catch here, so an exception from GetHybrisDataList faults the
        /// returned task; a null reply stays null, and anything else is copied into a new List.
        /// </summary>
        static async Task<List<T>> GetList<T>(string resourceUri, string filter)
        {
            var list = await App.SapClient.GetHybrisDataList<T>(resourceUri, filter);
            return list == null ? null : list.ToList();
        }

        /************************ Retail and project-sales carts ************************/

        public static Task<string> getCartID() { return getCartID("RETAIL"); }
        /// <summary>
        /// The PSO pair differs from the retail pair only in the salesType query value, PROJECT
        /// instead of RETAIL; both kinds of cart live under the same users path.
        /// </summary>
        public static Task<string> getCartIDPSO() { return getCartID("PROJECT"); }
        public static Task<CreateCartData> createCart() { return createCart("RETAIL"); }
        public static Task<CreateCartData> createCartPSO() { return createCart("PROJECT"); }

        static async Task<string> getCartID(string salesType)
        {
            var carts = await App.SapClient.OCCGet<CartIDs>("users/" + uid + "/carts?salesType=" + salesType, "carts");
            // Only the first listed cart counts; with no cart of that type, or a failed call, the
            // result is null.
            var cart = carts == null ? null : carts.FirstOrDefault();
            return cart == null ? null : cart.cartID;
        }

        static Task<CreateCartData> createCart(string salesType)
        {
            // The body is an empty JSON object; the sales type travels only in the query string.
            return App.SapClient.OCCPost<CreateCartData>("users/" + uid + "/carts?salesType=" + salesType, "{}", "");
        }

        public static async Task<List<EntryNew>> getCart()
        {
            // Lists the entries of whichever cart id is currently in Values.Cart_ID, under the
            // current uid; null when the call fails.
            var entries = await App.SapClient.OCCGet<EntryNew>("users/" + uid + "/carts/" + Values.Cart_ID, "entries");
            return entries == null ? null : entries.ToList();
        }

        static string CartBody(List<CartItem> items)
        {
            // Shared by updateCart and checkoutCart: each item sends its confirmed quantity
            // (CONF_QUANTITY, not QUANTITY) as text and keeps its own Action. double.ToString uses
            // the current culture, so 4 gives "4" and a fraction follows that culture's decimal
            // separator.
            return JsonConvert.SerializeObject(new UpdateCart
            {
                dealerCode = DealerInfo.dealerCode,
                cartID = Values.Cart_ID,
                items = items.Select(i => new Item { skuCode = i.SKU_CODE, quantity = i.CONF_QUANTITY.ToString(), action = i.Action }).ToList()
            });
        }

        /// <summary>
        /// Each line's Action (ADD, UPDATE or REMOVE) tells the server what to do with its SKU.
        /// </summary>
        public static async Task<string> updateCart(List<CartItem> items)
        {
            var res = await App.SapClient.OCCPost<ResponseModel>("users/" + uid + "/carts/" + Values.Cart_ID + "/update", CartBody(items), "");
            // Returns the server's message whatever its status, so a non-null result does not mean
            // the update was accepted; only a missing reply gives null.
            return res == null ? null : res.message;
        }

        /// <summary>
        /// Places the order; the result is the order numbers separated by spaces.
        /// </summary>
        public static async Task<string> checkoutCart(string paymentTerm, string plantCode, List<CartItem> items)
        {
            // Sends the same body as updateCart, with the escaped payment term and plant code in
            // the query; the result is the reply's erpOrderId as received.
            var res = await App.SapClient.OCCPost<OrderCheckout>("users/" + uid + "/carts/" + Values.Cart_ID + "/checkout?paymentTerm=" + Q(paymentTerm) + "&plantCode=" + Q(plantCode), CartBody(items), "");
            return res == null ? null : res.erpOrderId;
        }

        /************************ Templates (wish lists) ************************/

        public static async Task<List<CartItem>> getTemplateItems(string templateId)
        {
            var list = await App.SapClient.OCCGet<ProductList>("users/" + uid + "/wishlists/" + templateId, "productList");
            // Each product becomes a CartItem already marked as added with Action ADD; the one
            // quantity fills QUANTITY, CONF_QUANTITY and ALLOCATED_QTY, a null conversion becomes
            // "1", and Date is the local time of the fetch.
            return list == null ? null : list.Select(p => new CartItem
            {
                SKU_CODE = p.productCode,
                SKU_DESC = p.productName,
                UNIT = p.Pack,
                QUANTITY = Convert.ToDouble(p.quantity),
                CONF_QUANTITY = Convert.ToDouble(p.quantity),
                ALLOCATED_QTY = Convert.ToDouble(p.quantity),
                CONVERSION = p.conversion ?? "1",
                IsAddedToCart = true,
                Date = DateTime.Now,
                Action = "ADD"
            }).ToList();
        }

        public static async Task<bool> addToTemplate(List<CartItem> items, string templateId)
        {
            // Unlike CartBody, every item is sent with action ADD whatever its own Action, and the
            // body carries no dealer code or cart id.
            var body = JsonConvert.SerializeObject(new { items = items.Select(i => new Item { skuCode = i.SKU_CODE, quantity = i.CONF_QUANTITY.ToString(), action = "ADD" }) });
            var res = await App.SapClient.OCCPost<ResponseModel>("users/" + uid + "/wishlists/" + templateId + "/entries", body, "");
            // True only when a reply came back and its status is true; a null reply counts as
            // failure.
            return res != null && res.status;
        }

        public static async Task<bool> deleteItemFromTemplate(string templateId, string sku)
        {
            // The SKU goes in the escaped query and the body is an empty JSON object.
            var res = await App.SapClient.OCCPost<ResponseModel>("users/" + uid + "/wishlists/" + templateId + "/entries/remove?skuCode=" + Q(sku), "{}", "");
            return res != null && res.status;
        }

        public static async Task<List<WishList>> getTemplates()
        {
            var list = await App.SapClient.OCCGet<WishList>("users/" + uid + "/wishlists", "wishList");
            return list == null ? null : list.ToList();
        }

        public static Task<CreateWishListResponse> createTemplate(string name)
        {
            // The reply object is returned unchanged, including null when the client gives null.
            return App.SapClient.OCCPost<CreateWishListResponse>("users/" + uid + "/wishlists", JsonConvert.SerializeObject(new CreateWishList { dealerCode = DealerInfo.dealerCode, wishlistName = name }), "");
        }

        public static async Task<bool> deleteTemplate(string templateId)
        {
            var res = await App.SapClient.OCCPost<ResponseModel>("users/" + uid + "/wishlists/" + templateId + "/remove", "{}", "");
            return res != null && res.status;
        }

        /************************ Reports ************************/

        public static Task<List<Order>> getOrders(DateTime from, DateTime to)
        {
            // Both dates are sent as eight digits, year, month, day, with no separators, so the
            // time of day is dropped.
            return GetList<Order>("orders?dealerCode=" + Q(DealerInfo.dealerCode) + "&fromDate=" + from.ToString("yyyyMMdd") + "&toDate=" + to.ToString("yyyyMMdd"), "orders");
        }

        public static Task<List<OrderItemDetail>> getOrdersDetails(string orderNo)
        {
            return GetList<OrderItemDetail>("orderDetails?dealerCode=" + Q(DealerInfo.dealerCode) + "&orderNo=" + Q(orderNo), "orderDetails");
        }

        public static Task<List<Invoice>> getInvoice(string invoiceNo, string invoiceDate, string dealerCode = null)
        {
            // With no dealerCode argument the signed-in DealerInfo.dealerCode is used; an explicit
            // code replaces it.
            return GetList<Invoice>("invoice?dealerCode=" + Q(dealerCode ?? DealerInfo.dealerCode) + "&invoiceNo=" + Q(invoiceNo) + "&invoiceDate=" + Q(invoiceDate), "invoiceDetails");
        }

        /************************ Master data, stock and rebates ************************/

        public static Task<List<SKU_Master>> getUpdatedSKUs()
        {
            // Sends DealerInfo.LastSyncDate in the same eight-digit form and no dealer code.
            return GetList<SKU_Master>("getUpdatedSKUs?lastSyncDate=" + DealerInfo.LastSyncDate.ToString("yyyyMMdd"), "skuList");
        }

        public static Task<List<Pack>> getPacks(string productCode, string shadeCode)
        {
            return GetList<Pack>("getPacks?productCode=" + Q(productCode) + "&shadeCode=" + Q(shadeCode) + "&dealerCode=" + Q(DealerInfo.dealerCode), "packs");
        }

        public static Task<List<SpectraProd>> getSSProd()
        {
            return GetList<SpectraProd>("getSSProducts", "products");
        }

        public static Task<List<SpectraShade>> getSSShade(string productCode)
        {
            return GetList<SpectraShade>("getSSShades?productCode=" + Q(productCode), "shades");
        }

        public static Task<List<Pack>> getPSPacks(string productCode, string shadeCode, string key)
        {
            // Besides the product, shade and key, the request also carries DealerInfo.OrderType.
            return GetList<Pack>("getPSPacks?productCode=" + Q(productCode) + "&shadeCode=" + Q(shadeCode) + "&key=" + Q(key) + "&orderType=" + Q(DealerInfo.OrderType), "packs");
        }

        public static async Task<List<RebateRoot>> getRebateData(string productCode, string skuCodes)
        {
            // Wraps the single rebate object in a one-element list; a failed call gives null, not
            // an empty list.
            var root = await getRebateData1(productCode, skuCodes);
            return root == null ? null : new List<RebateRoot> { root };
        }

        public static Task<RebateRoot> getRebateData1(string productCode, string skuCodes)
        {
            // skuCodes is escaped as one string, so "A,B" is sent as "A%2CB".
            return Get<RebateRoot>("getRebate?productCode=" + Q(productCode) + "&skuCodes=" + Q(skuCodes) + "&dealerCode=" + Q(DealerInfo.dealerCode) + "&stpCode=" + Q(DealerInfo.stpCode));
        }

        public static Task<StockStatus> getStockStatus(string skuCode, string plantCode, string quantity)
        {
            return Get<StockStatus>("getStockStatus?skuCode=" + Q(skuCode) + "&plantCode=" + Q(plantCode) + "&quantity=" + Q(quantity));
        }

        /************************ Project sales ************************/

        /// <summary>
        /// The contractors of the chosen STP; the STP's warehouse becomes DealerInfo.stpPlant.
        /// </summary>
        public static async Task<List<ContractorData>> getAllContractorList()
        {
            // Reads DealerInfo.stpCode, so the STP must be chosen first; stpPlant changes only
            // when a reply arrives, so a failed call leaves the previous warehouse in place.
            var stp = await Get<STPContractorData>("getContractors?dealerCode=" + Q(DealerInfo.dealerCode) + "&stpCode=" + Q(DealerInfo.stpCode));
            if (stp != null)
                DealerInfo.stpPlant = stp.warehouse;
            return stp == null ? null : stp.contractors;
        }

        public static Task<PSOCartModel> getCartPSO()
        {
            // Here dealerCode is uid, with its "_01" suffix, not the bare dealer code the other
            // query-string calls send.
            return Get<PSOCartModel>("getCart?dealerCode=" + Q(uid) + "&cartId=" + Q(Values.PSOCart_ID));
        }

        /// <summary>
        /// The three cart actions differ only in the endpoint name passed to OCCPostAPC; the items
        /// object is serialized as it is.
        /// </summary>
        public static Task<int> AddtoCartPSO(PSOCartItems items) { return PostCartPSO("addToCart", items); }
        public static Task<int> UpdateCartPSO(PSOCartItems items) { return PostCartPSO("updateCart", items); }
        public static Task<int> ClearCartPSO(PSOCartItems items) { return PostCartPSO("clearCart", items); }

        /// <summary>
        /// 1 when the server took the change, else 0.
        /// </summary>
        static async Task<int> PostCartPSO(string action, PSOCartItems items)
        {
            var res = await App.SapClient.OCCPostAPC<JObject>(action, JsonConvert.SerializeObject(items), "");
            // A missing status member makes the int? cast null, which becomes 0, as does a null
            // reply; {"status":1} gives 1.
            return res == null ? 0 : (int?)res["status"] ?? 0;
        }

        public static Task<OrderModelPSO> placeorder_PSO(PSOOrder order)
        {
            // The reply object is passed through, including null.
            return App.SapClient.OCCPostAPC<OrderModelPSO>("placeOrder", JsonConvert.SerializeObject(order), "");
        }

        /// <summary>
        /// Orders placed between the two yyyyMMdd dates, searched by order number, STP code or
        /// dealer code (searchType).
        /// </summary>
        public static Task<List<AppsOrderList>> getOrderList(string searchValue, string fromDate, string toDate, int searchType)
        {
            // The dates are sent as the caller formatted them, only escaped; searchType is
            // appended as a plain integer.
            return GetList<AppsOrderList>("getOrderList?searchValue=" + Q(searchValue) + "&fromDate=" + Q(fromDate) + "&toDate=" + Q(toDate) + "&searchType=" + searchType, "appsOrderList");
        }

        public static Task<OrderInfo> getOrderDetails(string orderNo, string dealerCode, bool forApproval)
        {
            // Written out in lower case because bool.ToString would give "True" or "False".
            return Get<OrderInfo>("getOrderDetails?orderNo=" + Q(orderNo) + "&dealerCode=" + Q(dealerCode) + "&forApproval=" + (forApproval ? "true" : "false"));
        }

        public static Task<List<STPData>> getAllSTPList(string dealerCode)
        {
            // Uses the dealerCode argument, not DealerInfo.
            return GetList<STPData>("getSTPList?dealerCode=" + Q(dealerCode), "stpList");
        }

        public static async Task<PSODetails> getPSODetails()
        {
            // Identifies the user by Preferences.username; DealerInfo.psoCode changes only when
            // details arrive.
            var details = await Get<PSODetails>("getPSODetails?userId=" + Q(Preferences.username));
            if (details != null)
                DealerInfo.psoCode = details.psoCode;
            return details;
        }
    }
}
