/*
 * Turns cart items into a text fragment of "d:"-prefixed elements that splits each item's
 * confirmed quantity across storage locations. GenerateOrder reads location priorities from the
 * local "dealerapp" SQLite database and queries remote stock for each item through
 * OrderBookingService. It sets each item's allocated quantity and status, then walks the
 * priorities to decide how much each location takes. Per-location values collect in six
 * dictionaries keyed by location code and joined with "~", and are written out group by group at
 * the end. GetSisterDealers separately reads the user's dealer codes from the same database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;
using Xamarin.Forms.Xaml;

namespace FenviLix
{
    public class SharedClass
    {
        /// <summary>
        /// Shared by both public methods. Each call reopens the connection and overwrites this
        /// field, so neither method relies on what the other left here.
        /// </summary>
        static SQLiteConnection db;
        /// <summary>
        /// Changes the cart items passed in: ALLOCATED_QTY and STATUS are set, and CONF_QUANTITY is
        /// reduced by any stock taken from locations before the one where the split ends. Returns
        /// an empty string for an empty cart, or when no item produced a line.
        /// </summary>
        public static async Task<String> GenerateOrder(CancellationToken ct, List<CartItem> CartItems)
        {
            string generated_index_sheet = String.Empty;
            db = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection("dealerapp");

            // Six parallel maps keyed by storage location code. Each value is a "~"-joined list
            // with one entry per order line placed at that location, so the nth entry of every map
            // describes the same line.
            Dictionary<string, string> item_number = new Dictionary<string, string>();
            Dictionary<string, string> material = new Dictionary<string, string>();
            Dictionary<string, string> target_qty = new Dictionary<string, string>();
            Dictionary<string, string> required_qty = new Dictionary<string, string>();
            Dictionary<string, string> store_loc = new Dictionary<string, string>();
            Dictionary<string, string> plant = new Dictionary<string, string>();

            // Read once and walked in list order for every item. The list's order is the order in
            // which locations are drawn from, and its last entry takes whatever remains.
            List<STRLOC_PRIORITY> priorities = db.Table<STRLOC_PRIORITY>().ToList();
            foreach (CartItem item in CartItems)
            {
                // Each item gets its own remote query, filtered by SKU, material type FERT and the
                // dealer's plant; quotes in either value are doubled by EscapeFilterValue.
                var result = await OrderBookingService.GetRemoteDataAsync<StockQuery>
                    ("ET_DETAILSet?$filter=MaterialCode eq '" + EscapeFilterValue(item.SKU_CODE) + "' and MaterialType eq 'FERT' and PlantCode eq '" + EscapeFilterValue(DealerInfo.plantCode) + "'", ct);
                // Items with no response or no stock row are skipped entirely: their status is
                // untouched and no lines are added.
                if (result != null)
                {
                    StockQuery stockquery = result.FirstOrDefault();
                    if (stockquery == null) continue;
                    // Throws if the total does not parse as a number in the current culture.
                    double totalStockQty = double.Parse(stockquery.TotalRegularT);

                    // Status reflects total stock only. For example, a total of 4 with 10
                    // confirmed gives ALLOCATED_QTY 4 and Partial, while a total of 12 gives 10
                    // and Complete. The split below does not use ALLOCATED_QTY.
                    if (totalStockQty <= 0)
                    {
                        item.ALLOCATED_QTY = 0;
                        item.STATUS = OrderStatus.Blank;
                    }
                    else if (totalStockQty > 0 && totalStockQty < item.CONF_QUANTITY)
                    {
                        item.ALLOCATED_QTY = totalStockQty;
                        item.STATUS = OrderStatus.Partial;
                    }
                    else
                    {
                        item.ALLOCATED_QTY = item.CONF_QUANTITY;
                        item.STATUS = OrderStatus.Complete;
                    }

                    foreach (STRLOC_PRIORITY priority in priorities)
                    {
                        // Parsed before the last-entry check, so a stock figure that fails to
                        // parse throws even for the final location. Codes that GetValue does not
                        // know read as "0".
                        var stockName = GetValue(stockquery, priority.STRLOC);
                        double priorityStock = double.Parse(stockName);

                        // The last priority receives the whole remaining quantity without looking
                        // at its stock. So whenever the list is not empty, the remaining quantity
                        // is placed somewhere.
                        if (priority == priorities.LastOrDefault())
                        {
                            if (item_number.ContainsKey(priority.STRLOC))
                            {
                                // Line numbers run per location: each new number is the last one
                                // in the list plus one, so a location's numbers read "1~2~3".
                                int itmNumber = Convert.ToInt32(item_number[priority.STRLOC].Split('~').ToList().LastOrDefault()) + 1;
                                item_number[priority.STRLOC] = item_number[priority.STRLOC] + String.Format("~{0}", itmNumber);
                            }
                            else
                                item_number.Add(priority.STRLOC, "1");

                            if (material.ContainsKey(priority.STRLOC))
                                material[priority.STRLOC] = material[priority.STRLOC] + "~" + item.SKU_CODE;
                            else
                                material.Add(priority.STRLOC, item.SKU_CODE);

                            // Quantities are written as their text with "000" appended, for
                            // example 6 becomes "6000". Target and required quantities are always
                            // written with equal values.
                            if (target_qty.ContainsKey(priority.STRLOC))
                                target_qty[priority.STRLOC] += String.Format("~{0}000", item.CONF_QUANTITY);
                            else
                                target_qty.Add(priority.STRLOC, item.CONF_QUANTITY.ToString() + "000");

                            if (required_qty.ContainsKey(priority.STRLOC))
                                required_qty[priority.STRLOC] += String.Format("~{0}000", item.CONF_QUANTITY);
                            else
                                required_qty.Add(priority.STRLOC, item.CONF_QUANTITY.ToString() + "000");

                            if (store_loc.ContainsKey(priority.STRLOC))
                                store_loc[priority.STRLOC] = store_loc[priority.STRLOC] + "~" + priority.STRLOC;
                            else
                                store_loc.Add(priority.STRLOC, priority.STRLOC);

                            if (plant.ContainsKey(priority.STRLOC))
                                plant[priority.STRLOC] = plant[priority.STRLOC] + "~" + DealerInfo.plantCode;
                            else
                                plant.Add(priority.STRLOC, DealerInfo.plantCode);

                            break;
                        }

                        // Locations with no stock, including codes GetValue does not map, are
                        // passed over unless they are the last entry.
                        if (priorityStock <= 0) continue;

                        // The test is less than or equal. If the remaining quantity fits here, it
                        // is placed here and the split ends.
                        if (item.CONF_QUANTITY <= priorityStock)
                        {
                            if (item_number.ContainsKey(priority.STRLOC))
                            {
                                int itmNumber = Convert.ToInt32(item_number[priority.STRLOC].Split('~').ToList().LastOrDefault()) + 1;
                                item_number[priority.STRLOC] = item_number[priority.STRLOC] + String.Format("~{0}", itmNumber);
                            }
                            else
                                item_number.Add(priority.STRLOC, "1");

                            if (material.ContainsKey(priority.STRLOC))
                                material[priority.STRLOC] = material[priority.STRLOC] + "~" + item.SKU_CODE;
                            else
                                material.Add(priority.STRLOC, item.SKU_CODE);

                            if (target_qty.ContainsKey(priority.STRLOC))
                                target_qty[priority.STRLOC] += String.Format("~{0}000", item.CONF_QUANTITY);
                            else
                                target_qty.Add(priority.STRLOC, item.CONF_QUANTITY.ToString() + "000");


                            if (required_qty.ContainsKey(priority.STRLOC))
                                required_qty[priority.STRLOC] += String.Format("~{0}000", item.CONF_QUANTITY);
                            else
                                required_qty.Add(priority.STRLOC, item.CONF_QUANTITY.ToString() + "000");

                            if (store_loc.ContainsKey(priority.STRLOC))
                                store_loc[priority.STRLOC] = store_loc[priority.STRLOC] + "~" + priority.STRLOC;
                            else
                                store_loc.Add(priority.STRLOC, priority.STRLOC);

                            if (plant.ContainsKey(priority.STRLOC))
                                plant[priority.STRLOC] = plant[priority.STRLOC] + "~" + DealerInfo.plantCode;
                            else
                                plant.Add(priority.STRLOC, DealerInfo.plantCode);

                            break;
                        }

                        else
                        {
                            // Stock here is smaller than the remaining quantity, so all of it is
                            // taken and the rest carries to the next location. Example: 10
                            // confirmed, with priorities 1001 (4 in stock), 2001 (0) and 2101
                            // last. 1001 gets a line of "4000" and CONF_QUANTITY drops to 6, 2001
                            // is skipped, and 2101 gets "6000".
                            if (item_number.ContainsKey(priority.STRLOC))
                            {
                                int itmNumber = Convert.ToInt32(item_number[priority.STRLOC].Split('~').ToList().LastOrDefault()) + 1;
                                item_number[priority.STRLOC] = item_number[priority.STRLOC] + String.Format("~{0}", itmNumber);
                            }
                            else
                                item_number.Add(priority.STRLOC, "1");

                            if (material.ContainsKey(priority.STRLOC))
                                material[priority.STRLOC] = material[priority.STRLOC] + "~" + item.SKU_CODE;
                            else
                                material.Add(priority.STRLOC, item.SKU_CODE);

                            if (target_qty.ContainsKey(priority.STRLOC))
                                target_qty[priority.STRLOC] += String.Format("~{0}000", priorityStock);
                            else
                                target_qty.Add(priority.STRLOC, priorityStock.ToString() + "000");

                            if (required_qty.ContainsKey(priority.STRLOC))
                                required_qty[priority.STRLOC] += String.Format("~{0}000", priorityStock);
                            else
                                required_qty.Add(priority.STRLOC, priorityStock.ToString() + "000");

                            if (store_loc.ContainsKey(priority.STRLOC))
                                store_loc[priority.STRLOC] = store_loc[priority.STRLOC] + "~" + priority.STRLOC;
                            else
                                store_loc.Add(priority.STRLOC, priority.STRLOC);

                            if (plant.ContainsKey(priority.STRLOC))
                                plant[priority.STRLOC] = plant[priority.STRLOC] + "~" + DealerInfo.plantCode;
                            else
                                plant.Add(priority.STRLOC, DealerInfo.plantCode);

                            // This writes back into the caller's cart item.
                            item.CONF_QUANTITY -= priorityStock;
                        }
                    }
                }
            }

            // Elements are emitted group by group: all ITM_NUMBER elements first, then MATERIAL,
            // TARGET_QTY, REQ_QTY, STORE_LOC and PLANT. There is one element per location, with
            // the location code in the element name.
            foreach (var item in item_number)
            {
                generated_index_sheet = generated_index_sheet + "<d:ITM_NUMBER_" + item.Key + ">" + item.Value + "</d:ITM_NUMBER_" + item.Key + "> ";
            }

            foreach (var item in material)
            {
                generated_index_sheet = generated_index_sheet + "<d:MATERIAL_" + item.Key + ">" + item.Value + "</d:MATERIAL_" + item.Key + "> ";
            }

            foreach (var item in target_qty)
            {
                generated_index_sheet = generated_index_sheet + "<d:TARGET_QTY_" + item.Key + ">" + item.Value + "</d:TARGET_QTY_" + item.Key + "> ";
            }

            foreach (var item in required_qty)
            {
                generated_index_sheet = generated_index_sheet + "<d:REQ_QTY_" + item.Key + ">" + item.Value + "</d:REQ_QTY_" + item.Key + ">";
            }

            foreach (var item in store_loc)
            {
                generated_index_sheet = generated_index_sheet + "<d:STORE_LOC_" + item.Key + ">" + item.Value + "</d:STORE_LOC_" + item.Key + ">";
            }

            foreach (var item in plant)
            {
                generated_index_sheet = generated_index_sheet + "<d:PLANT_" + item.Key + ">" + item.Value + "</d:PLANT_" + item.Key + ">";
            }

            return generated_index_sheet;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted OData literal, for
        /// example O'Neil becomes O''Neil. Null passes through and concatenates as empty text.
        /// </summary>
        static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Maps a storage location code to the matching stock property of the query row. Any other
        /// code yields "0", so that location counts as having no stock.
        /// </summary>
        static string GetValue(StockQuery stockQuery, string propName)
        {
            switch (propName)
            {
                case "1001":
                    return stockQuery.Stock1001Lt;
                case "1101":
                    return stockQuery.Stock1101Lt;
                case "2001":
                    return stockQuery.Stock2001Lt;
                case "2003":
                    return stockQuery.Stock2003Lt;
                case "2101":
                    return stockQuery.Stock2101Lt;
                case "2103":
                    return stockQuery.Stock2103Lt;
                default:
                    return "0";
            }
        }


        /// <summary>
        /// Returns the dealer codes linked to the logged-in user. Until they are stored the list
        /// holds the current dealer alone, and it is null if the lookup throws.
        /// </summary>
        public static List<string> GetSisterDealers ()
        {
            try
            {
                List<string> dealers = new List<string>();
                db = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection("dealerapp");
                // Only rows whose Username matches the stored login name count, and each matching
                // row contributes its DEALER_CODE, duplicates included.
                var parentSisters = db.Table<ParentSister>().Where(parentSisters=>parentSisters.Username.Equals(Preferences.username)).ToList();
                if (parentSisters != null && parentSisters.Count != 0)
                {
                    foreach (ParentSister res in parentSisters)
                        dealers.Add(res.DEALER_CODE);
                }
                else
                {
                    dealers.Add(DealerInfo.dealerCode);
                }
                return dealers;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
