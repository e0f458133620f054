/*
 * Holds data classes for cart, checkout, PSO order, order info, order tracking and wish list API
 * payloads, plus three lookup types mapped to SQLite tables by Table attributes. Apart from three
 * ToString overrides that join a code and a text with " - ", the classes only store properties.
 * Types nest into larger bodies: GetCarts lists entry lines that each hold a CartProduct and a
 * TotalPrice, and OrderInfo wraps OrderDetails_OrderInfo, which lists ProdInfo_OrderInfo lines and
 * reasons. Quantities and amounts are ints or doubles in some classes and strings in others, so
 * each class must be read on its own terms.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace FenviLix.Models.HybrisDataModels
{
    class CartModels
    {
    }


    /**********************************************************************************************
     * Carts List GET API 
     **********************************************************************************************/
    public class Stock
    {
    }

    /// <summary>
    /// Product data nested in each cart-list entry: pack and shade arrive as separate code and name
    /// or size strings, and the base-unit conversion is kept as text rather than a number.
    /// </summary>
    public class CartProduct
    {
        public bool availableForPickup { get; set; }
        public string baseProduct { get; set; }
        public string baseProductName { get; set; }
        public string baseunit { get; set; }
        public string code { get; set; }
        public string baseUnitToOtherUnitConversion { get; set; }
        public string name { get; set; }
        public string packCode { get; set; }
        public string packSize { get; set; }
        public bool purchasable { get; set; }
        public string shadeCode { get; set; }
        public string shadeName { get; set; }
        /// <summary>
        /// Stock declares no properties, so this reference carries no stock values of its own, only
        /// whether an object is present or null.
        /// </summary>
        public Stock stock { get; set; }
        public string url { get; set; }
    }

    /// <summary>
    /// One line of a cart in the carts list response; C# is case-sensitive, so this lowercase entry
    /// and the checkout Entry further down are two unrelated types with different fields.
    /// </summary>
    public class entry
    {
        public int entryNumber { get; set; }
        public CartProduct product { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Reuses the TotalPrice type from the create-cart section, so line totals and cart totals
        /// share one currency-plus-value shape.
        /// </summary>
        public TotalPrice totalPrice { get; set; }
    }

    /// <summary>
    /// One cart in the carts list: its type, code, lines and item count.
    /// </summary>
    public class GetCarts
    {
        public string type { get; set; }
        public string code { get; set; }
        public List<entry> entries { get; set; }
        /// <summary>
        /// Stored independently of entries; nothing here keeps it equal to entries.Count or to the
        /// sum of entry quantities.
        /// </summary>
        public int totalItems { get; set; }
    }

    /***************************************************************************************************
     * Carts List GET API that returns single cart
     ***************************************************************************************************/
    public class EntryNew
    {
        /// <summary>
        /// Line of the single-cart response: unlike entry, product code, name, pack and unit data
        /// are flat strings on the line itself, and a favourite flag is included.
        /// </summary>
        public string baseShadePackCode { get; set; }
        public string baseUnitToOtherUnitConversion { get; set; }
        public bool favourite { get; set; }
        public string packageDetail { get; set; }
        public string baseUnit { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        /// <summary>
        /// An int, while Item.quantity and SkuEntry.quantity are strings; copying between them
        /// needs parsing or formatting.
        /// </summary>
        public int quantity { get; set; }
    }

    public class CartDataNew
    {
        /// <summary>
        /// Lines of the single cart, alongside two cart-level flags, hasPickUpCartEntries and
        /// nonPaintFlag.
        /// </summary>
        public List<EntryNew> entries { get; set; }
        public bool hasPickUpCartEntries { get; set; }
        public bool nonPaintFlag { get; set; }
    }
    /********************************************************************************
     * Carts CREATE POST API
     */
    public class TotalPrice
    {
        /// <summary>
        /// Currency code paired with an amount; value is a double, so sums carry binary rounding,
        /// e.g. adding 0.1 and 0.2 yields 0.30000000000000004 rather than 0.3.
        /// </summary>
        public string currencyIso { get; set; }
        public double value { get; set; }
    }

    /// <summary>
    /// Same shape as TotalPrice but a distinct type, so one can't be assigned to the other without
    /// copying both fields.
    /// </summary>
    public class TotalPriceWithTax
    {
        public string currencyIso { get; set; }
        public double value { get; set; }
    }

    public class CreateCartData
    {
        /// <summary>
        /// Create-cart response: holds the cart code and guid, totals with and without tax, and two
        /// boolean flags, axisMethod and payUMethod.
        /// </summary>
        public string type { get; set; }
        public string code { get; set; }
        public string guid { get; set; }
        public int totalItems { get; set; }
        public TotalPrice totalPrice { get; set; }
        public TotalPriceWithTax totalPriceWithTax { get; set; }
        public bool axisMethod { get; set; }
        public bool payUMethod { get; set; }
    }

    /****************************************************************************
     * Carts List GET API 
     ****************************************************************************/
    public class CartIDDB
    {
        /// <summary>
        /// Pairs a dealer code with a cart id; if stored with sqlite-net it maps to a table named
        /// CartIDDB, since no Table attribute overrides the class name.
        /// </summary>
        public string DEALERCODE { get; set; }
        public string CARTID { get; set; }
    }


    public class Cart
    {
        /// <summary>
        /// Cart in the GetCartData list; it has the same fields as CreateCartData except type.
        /// </summary>
        public string code { get; set; }
        public string guid { get; set; }
        public int totalItems { get; set; }
        public TotalPrice totalPrice { get; set; }
        public TotalPriceWithTax totalPriceWithTax { get; set; }
        public bool axisMethod { get; set; }
        public bool payUMethod { get; set; }
    }

    public class GetCartData
    {
        public List<Cart> carts { get; set; }
    }

    public class Item
    {
        /// <summary>
        /// One change inside an UpdateCart request; skuCode names the item, quantity is text rather
        /// than a number, and action is a free string with no enum restricting it.
        /// </summary>
        public string skuCode { get; set; }
        public string quantity { get; set; }
        public string action { get; set; }
    }

    public class UpdateCart
    {
        /// <summary>
        /// Cart update request: the dealer and cart ids, a stock indicator and an empty-cart flag
        /// as strings, then the item changes to apply.
        /// </summary>
        public string dealerCode { get; set; }
        public string cartID { get; set; }
        public string stockInd { get; set; }
        public string EmptyCartFlag { get; set; }
        public List<Item> items { get; set; }
    }


    /******************************************************************************
     * Checkout APIs
     ******************************************************************************/

    public class Product
    {
        /// <summary>
        /// Checkout product reduced to its base product code.
        /// </summary>
        public string baseProduct { get; set; }
    }

    public class Entry
    {
        /// <summary>
        /// Checkout line with a product, a quantity and an updateable flag; the capital E keeps it
        /// apart from the cart-list entry class.
        /// </summary>
        public Product product { get; set; }
        public int quantity { get; set; }
        public bool updateable { get; set; }
    }

    public class Product2
    {
        /// <summary>
        /// Same single field as Product, declared as a separate type for unconsigned entries.
        /// </summary>
        public string baseProduct { get; set; }
    }

    public class UnconsignedEntry
    {
        public Product2 product { get; set; }
        public int quantity { get; set; }
        public bool updateable { get; set; }
    }

    public class CheckoutCart
    {
        /// <summary>
        /// Checkout cart body; OrderCheckout has exactly these fields, but the two are separate
        /// types, so a value of one can't stand in for the other.
        /// </summary>
        public string type { get; set; }
        public bool calculated { get; set; }
        public List<Entry> entries { get; set; }
        public bool net { get; set; }
        public bool guestCustomer { get; set; }
        /// <summary>
        /// The cart-level quantity here is a string, while each Entry.quantity is an int.
        /// </summary>
        public string quantity { get; set; }
        public List<UnconsignedEntry> unconsignedEntries { get; set; }
        /// <summary>
        /// ERP order id and total are both strings; the total is not numeric here.
        /// </summary>
        public string erpOrderId { get; set; }
        public string erpOrderTotal { get; set; }
    }

    public class OrderCheckout
    {
        public string type { get; set; }
        public bool calculated { get; set; }
        public List<Entry> entries { get; set; }
        public bool net { get; set; }
        public bool guestCustomer { get; set; }
        public string quantity { get; set; }
        public List<UnconsignedEntry> unconsignedEntries { get; set; }
        public string erpOrderId { get; set; }
        public string erpOrderTotal { get; set; }
    }
    /******************************************************************************
     * Get cart headers 
     ******************************************************************************/

    public class CartIDs
    {
        /// <summary>
        /// Each cart id is paired with its sales type string.
        /// </summary>
        public string cartID { get; set; }
        public string salesType { get; set; }
    }

    public class CartHeader
    {
        /// <summary>
        /// List of cart id and sales type pairs making up the cart header.
        /// </summary>
        public List<CartIDs> carts { get; set; }
    }

    /*******************************************************************************
     * Get PSO List API 
     *******************************************************************************/

    public class BusinessLine
    {
        /// <summary>
        /// Three string codes, distribution channel, division and sales organisation, that together
        /// describe a business line.
        /// </summary>
        public string distributionChannelCode { get; set; }
        public string divisionCode { get; set; }
        public string salesOrgCode { get; set; }
    }

    public class PaymentTerm
    {
        /// <summary>
        /// Payment term as code, description and name, all strings.
        /// </summary>
        public string pmntTermCode { get; set; }
        public string pmntTermDesc { get; set; }
        public string pmntTermName { get; set; }
    }


    /*****************************************************************************************
     * Dealer profile 
     *****************************************************************************************/

    public class DealerAttributes
    {
        public string Username { get; set; }
        public string companyCode { get; set; }
        public string dealerB2BCustomerUID { get; set; }
        public string dealerCode { get; set; }
        public string dealerName { get; set; }
        public string dealerUId { get; set; }
        public string localUPC { get; set; }
        public string masterstrokesCode { get; set; }
        public string accountGroup { get; set; }
        public string paymentTermCode { get; set; }
        public string paymentTermName { get; set; }
        public string plantCode { get; set; }
        public string salesOfficeCode { get; set; }
        public string state { get; set; }
        public string territoryCode { get; set; }
        /// <summary>
        /// The one DateTime in the dealer profile, all other fields being strings; if never set it
        /// holds DateTime.MinValue.
        /// </summary>
        public DateTime LastLogin { get; set; }
    }
    /********************************************************************************************
     * Order Info
     *******************************************************************************************/

    public class ProdInfo_OrderInfo
    {
        /// <summary>
        /// One order line in order info; every field, including prices and quantities such as
        /// netPrice, quantity and deliveryQty, is a string.
        /// </summary>
        public string BCode { get; set; }
        public string ZIndicator { get; set; }
        public string actualReleTime { get; set; }
        public string baseCode { get; set; }
        public string baseName { get; set; }
        public string conditionTyp { get; set; }
        public string createdBy { get; set; }
        public string dealerCode { get; set; }
        public string deliveryQty { get; set; }
        public string deliveryStatus { get; set; }
        public string headerBlock { get; set; }
        public string itemDelvBlock { get; set; }
        public string key { get; set; }
        public string materialCode { get; set; }
        public string materialDesc { get; set; }
        public string netPrice { get; set; }
        public string orderReason { get; set; }
        public string orderType { get; set; }
        public string packSize { get; set; }
        public string paymentTerm { get; set; }
        public string plantCode { get; set; }
        public string posNo { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public string psoName { get; set; }
        public string psoNo { get; set; }
        public string quantity { get; set; }
        public string shadeCode { get; set; }
        public string shadeDesc { get; set; }
        public string shadeName { get; set; }
        public string skuDescription { get; set; }
        public string stp { get; set; }
        /// <summary>
        /// There are ten strainer fields and ten strainerQty fields, numbered 1 to 10; they are
        /// declared alphabetically, so 10 sits right after 1 rather than at the end.
        /// </summary>
        public string strainer1 { get; set; }
        public string strainer10 { get; set; }
        public string strainer2 { get; set; }
        public string strainer3 { get; set; }
        public string strainer4 { get; set; }
        public string strainer5 { get; set; }
        public string strainer6 { get; set; }
        public string strainer7 { get; set; }
        public string strainer8 { get; set; }
        public string strainer9 { get; set; }
        public string strainerQty1 { get; set; }
        public string strainerQty10 { get; set; }
        public string strainerQty2 { get; set; }
        public string strainerQty3 { get; set; }
        public string strainerQty4 { get; set; }
        public string strainerQty5 { get; set; }
        public string strainerQty6 { get; set; }
        public string strainerQty7 { get; set; }
        public string strainerQty8 { get; set; }
        public string strainerQty9 { get; set; }
        public string vbeln { get; set; }
    }

    public class OrderReason_OrderInfo
    {
        /// <summary>
        /// Order reason as a code and a name.
        /// </summary>
        public string reasonCode { get; set; }
        public string reasonName { get; set; }
    }

    public class OrderDetails_OrderInfo
    {
        /// <summary>
        /// Order header: contractor, ship-to party, site person, vehicle and fax details as
        /// strings, with the order lines in entries and any reasons in orderReasons.
        /// </summary>
        public string contractor { get; set; }
        public string contractorName { get; set; }
        public string dealerCode { get; set; }
        public string deliveryBlockStatus { get; set; }
        public string deliveryStatus { get; set; }
        public List<ProdInfo_OrderInfo> entries { get; set; }
        public string faxDetl { get; set; }
        public string faxNo { get; set; }
        public string headerDelvBlock { get; set; }
        public string orderNo { get; set; }
        public List<OrderReason_OrderInfo> orderReasons { get; set; }
        public string paymentDescription { get; set; }
        public string paymentTerms { get; set; }
        public string returnValue { get; set; }
        public string shipToParty { get; set; }
        public string sitePersonName { get; set; }
        public string sitePersonNo { get; set; }
        public string stpName { get; set; }
        public string vehicleNo { get; set; }
    }

    public class OrderInfo
    {
        /// <summary>
        /// Top-level order info response; statusCode and statusMessage are strings next to the
        /// nested details object.
        /// </summary>
        public OrderDetails_OrderInfo orderDetails { get; set; }
        public string statusCode { get; set; }
        public string statusMessage { get; set; }
    }


    /*********************************************************************
     * PSO Create LISTING 
     *********************************************************************/

    public class Items
    {
        /// <summary>
        /// Line of a PSO cart request: sku and value strings with an order type and key; this
        /// plural Items type is distinct from the Item used by UpdateCart.
        /// </summary>
        public string sku { get; set; }
        public string value { get; set; }
        public string orderType { get; set; }
        public string key { get; set; }
    }
    public class PSOOrderModel
    {
    }
    public class PSOCartItems
    {
        /// <summary>
        /// PSO cart request: dealer, cart, plant and aspect ids, payment term, three order type
        /// strings, ship-to and contractor codes, date and time as separate strings, contact
        /// details, remark, the Items lines, and indicators.
        /// </summary>
        public string dealerCode { get; set; }
        public string cartId { get; set; }
        public string delearPlantCode { get; set; }
        public string aspectId { get; set; } 
        public string paymentTerm { get; set; }
        public string ordertTypeUrgent { get; set; }
        public string orderTypeIbb { get; set; }
        public string orderTypeProjectSales { get; set; }
        public string stpCode { get; set; }
        public string contractorCode { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string communicationType { get; set; }
        public string idendificationNo { get; set; }
        public string scpName { get; set; }
        public string scpNumber { get; set; }
        public string orderBy { get; set; }
        public string remark { get; set; }
        public List<Items> items { get; set; }
        public string indicator { get; set; }
        public string stockindicator { get; set; }
        public string shadeCode { get; set; }
    }

    public class SkuEntry
    {
        /// <summary>
        /// Line of a PSO cart: product, pack, shade and SKU identity as strings with an order type;
        /// rebate is the only numeric field, a double, while quantity stays a string.
        /// </summary>
        public string baseUnitToOtherUnitConversion { get; set; }
        public string key { get; set; }
        public string packCode { get; set; }
        public string packSize { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public string psOrderType { get; set; }
        public string quantity { get; set; }
        public string shadeCode { get; set; }
        public string shadeName { get; set; }
        public string skuCode { get; set; }
        public string skuName { get; set; }
        public double rebate { get; set; }
    }

    public class PSOCartModel
    {
        /// <summary>
        /// PSO cart header strings such as contractor, STP and payment term, with its lines in
        /// skuEntrys.
        /// </summary>
        public string communicationType { get; set; }
        public string contractorCode { get; set; }
        public string contractorName { get; set; }
        public string date { get; set; }
        public string dealerCode { get; set; }
        public string identification { get; set; }
        public string orderBy { get; set; }
        public string orderIbb { get; set; }
        public string orderType { get; set; }
        public string paymentTerm { get; set; }
        public string scpName { get; set; }
        public string scptNo { get; set; }
        public List<SkuEntry> skuEntrys { get; set; }
        public string stpCode { get; set; }
        public string stpName { get; set; }
        public string time { get; set; }
    }

    public class PSOOrder
    {
        /// <summary>
        /// PSO order identifiers and options as strings; the project sales field is
        /// orderTypeProjectsales here but orderTypeProjectSales in PSOCartItems.
        /// </summary>
        public string dealerCode { get; set; }
        public string cartId { get; set; }
        public string dealerPlantCode { get; set; }
        public string paymentTerm { get; set; }
        public string ordertTypeUrgent { get; set; }
        public string orderTypeIbb { get; set; }
        public string orderTypeProjectsales { get; set; }
        public string aspectId { get; set; }
        public string contractorCode { get; set; }
        public string scpName { get; set; }
        public string scpNumber { get; set; }
        public string pso { get; set; }
    }
    public class OrderModelPSO
    {
        /// <summary>
        /// message is a list of strings rather than a single text, next to a string statusCode.
        /// </summary>
        public List<string> message { get; set; }
        public string statusCode { get; set; }
    }

    /// <summary>
    /// Row type for the SpectraProd SQLite table; unlike SSProduct it marks no primary key.
    /// </summary>
    [Table("SpectraProd")]
    public class SpectraProd
    {
        public string PRODUCTCODE { get; set; }
        public string PRODUCTALIAS { get; set; }
        /// <summary>
        /// Joins code and alias with " - ", e.g. P1 and Gloss give "P1 - Gloss"; C# concatenation
        /// treats null as empty, so a missing alias gives "P1 - ".
        /// </summary>
        public override string ToString()
        {
            return PRODUCTCODE + " - " + PRODUCTALIAS;
        }
    }

    [Table("SpectraShade")]
    public class SpectraShade
    {
        public string DUMMYSHADE { get; set; }
        public string KEY { get; set; }
        public string ORIGINALSHADE { get; set; }
        public string SKUDESCRIPTION { get; set; }
        /// <summary>
        /// Shows KEY and SKUDESCRIPTION joined by " - "; DUMMYSHADE and ORIGINALSHADE are left out.
        /// </summary>
        public override string ToString()
        {
            return KEY + " - " + SKUDESCRIPTION;
        }
    }
    public class StockStatus
    {
        /// <summary>
        /// result is text and status a boolean.
        /// </summary>
        public string result { get; set; }
        public bool status { get; set; }
    }
    /// <summary>
    /// Row type for the STPData table; createdDate is stored as a string, not a DateTime.
    /// </summary>
    [Table("STPData")]
    public class STPData
    {
        public string code { get; set; }
        public string createdDate { get; set; }
        public string name { get; set; }
        public override string ToString()
        {
            // Prints code and name joined by " - ", leaving out createdDate.
            return code + " - " + name;
        }
    }


    /*************************************************************************************
     * Track Order Display
     *************************************************************************************/
    public class AppsOrderList
    {
        /// <summary>
        /// One tracked order; every field is a string, and dates and times are split, such as
        /// orderDate with orderTime and invoiceDate with invoiceTime.
        /// </summary>
        public string actualRelease { get; set; }
        public string createdBy { get; set; }
        public string creditCheckStatus { get; set; }
        public string customerCode { get; set; }
        public string customerName { get; set; }
        public string deliveryBlock { get; set; }
        public string deliveryDate { get; set; }
        public string deliveryNo { get; set; }
        public string deliveryTime { get; set; }
        public string flushIndicator { get; set; }
        public string gstInvno { get; set; }
        public string invoice { get; set; }
        public string invoiceDate { get; set; }
        public string invoiceTime { get; set; }
        public string logsheet { get; set; }
        public string logsheetDate { get; set; }
        public string orderDate { get; set; }
        public string orderNo { get; set; }
        public string orderReason { get; set; }
        public string orderStatus { get; set; }
        public string orderTime { get; set; }
        public string psoName { get; set; }
        public string psoNo { get; set; }
        public string recieptDate { get; set; }
        public string recieptTime { get; set; }
        public string status { get; set; }
        public string stpCode { get; set; }
        public string stpName { get; set; }
        public string unitName { get; set; }
        public string vehicleContactNo { get; set; }
        public string vehicleNo { get; set; }
    }

    public class TrackDetails
    {
        /// <summary>
        /// Tracking response: the order list plus a string status code and message.
        /// </summary>
        public List<AppsOrderList> appsOrderList { get; set; }
        public string statusCode { get; set; }
        public string statusMessage { get; set; }
    }

    public class WishList
    {
        /// <summary>
        /// totalCount is a string, not an int.
        /// </summary>
        public string totalCount { get; set; }
        public string wishListDescription { get; set; }
        public string wishListID { get; set; }
        public string wishListName { get; set; }
    }

    /// <summary>
    /// Internal, like ProductList, WishListDetailsDTO and CreateWishList below, so only code in
    /// this assembly can use these types.
    /// </summary>
    class WishListDetails
    {
        public List<WishList> wishList { get; set; }
    }

    class ProductList
    {
        public string productCode { get; set; }
        public string productName { get; set; }
        /// <summary>
        /// Pack is capitalised unlike its neighbours; quantity and conversion are strings.
        /// </summary>
        public string Pack { get; set; }
        public string quantity { get; set; }
        public string conversion { get; set; }
    }

    class WishListDetailsDTO
    {
        public List<ProductList> productList { get; set; }
    }

    class CreateWishList
    {
        /// <summary>
        /// Request fields for creating a dealer's wish list; CreateWishListResponse holds a type,
        /// message, status flag, wishlistId and wishlistName.
        /// </summary>
        public string dealerCode { get; set; }
        public string wishlistName { get; set; }
    }

    public class CreateWishListResponse
    {
        public string type { get; set; }
        public string message { get; set; }
        public bool status { get; set; }
        public string wishlistId { get; set; }
        public string wishlistName { get; set; }
    }

}
