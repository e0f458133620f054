/*
 * Backs a ListView of project-sales cart lines; each row shows a SKU, its description, order type
 * and rebate, plus an editable confirmed quantity with minus, plus, edit and delete controls. The
 * button handlers are attached once, when a row view is first inflated. They find their row
 * through each control's Tag, which GetView rewrites on every bind. A quantity change updates the
 * CartItemPSO and records the value in dictPack by position. It then posts the line through one of
 * the UpdateCart methods and asks OCCServices for a stock status, which sets a green, amber or red
 * icon. Rows that reach zero are removed from cartItems, dictPack is reindexed and the list is
 * redrawn.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;

namespace FenviLix.Droid
{
    /// <summary>
    /// The adapter works on the caller's own list instance, so every row removal done here also
    /// removes the item from the list the caller passed in.
    /// </summary>
    public class CartListPSOAdapter : BaseAdapter<CartItemPSO>
    {
        /// <summary>
        /// Both fields are set to the same list instance passed to the constructor.
        /// </summary>
        List<CartItemPSO> cartItems,updatedCarts;
        Context context;
        DatabaseService db;
        /// <summary>
        /// Used to reach the attached adapter and call NotifyDataSetChanged after a row is removed.
        /// </summary>
        ListView lst;
        /// <summary>
        /// flag is a single edit-mode toggle held by the adapter, not by each row. stock_flag is
        /// set by the minus, plus and edit handlers. Together with skuCode, it decides which rows
        /// keep their stock icon visible when rebound.
        /// </summary>
        bool flag;bool stock_flag;
        /// <summary>
        /// Pending quantities keyed by row position; GetView shows these in preference to
        /// CONF_QUANTITY. Keys must follow positions, so each removal from cartItems is paired with
        /// RemovePackAt.
        /// </summary>
        private Dictionary<int, double> dictPack = new Dictionary<int, double>();
        /// <summary>
        /// SKU code of the row whose minus, plus or edit button was pressed last; GetView compares
        /// it with each row's SKU.
        /// </summary>
        string skuCode = "";
        /// <summary>
        /// lst should be the ListView this adapter is attached to, because removals refresh the
        /// view through lst.Adapter rather than through this instance directly.
        /// </summary>
        public CartListPSOAdapter(Context context,ListView lst, List<CartItemPSO> cartItems)
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
            updatedCarts = cartItems;
            db = new DatabaseService();
        }

        /// <summary>
        /// Ids are positions, so a row's id changes when a row above it is removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A recycled convertView keeps the handlers attached when it was inflated. Those handlers
        /// therefore act on whatever row the view currently shows, found through the Tags set at
        /// the end of this method.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CartItemHolder holder;
            View view = convertView;
            var item = cartItems[position];

            if (view == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                view = inflater.Inflate(Resource.Layout.cartiem_psitem, parent, false);

                holder = new CartItemHolder();
                holder.txtOrderType = view.FindViewById<TextView>(Resource.Id.txtOrderType);
                holder.txtSkuCode = view.FindViewById<TextView>(Resource.Id.txtSkuCode);
                holder.txtSkuDes = view.FindViewById<TextView>(Resource.Id.txtSkuDes);
                holder.imgStock = view.FindViewById<ImageView>(Resource.Id.imgStock);
                holder.edtConfQnty = view.FindViewById<Android.Widget.EditText>(Resource.Id.edtConfQnty);
                holder.btnDelete = view.FindViewById<ImageView>(Resource.Id.btn_delete);
                holder.btnMinus = view.FindViewById<ImageButton>(Resource.Id.btnMinus);
                holder.btnPlus = view.FindViewById<ImageButton>(Resource.Id.btnPlus);
                holder.btnEdit = view.FindViewById<ImageButton>(Resource.Id.btnEdit);
                holder.txtRebateAmt = view.FindViewById<TextView>(Resource.Id.txtRebateAmt);

                // Lowers the quantity by one. Empty text aborts; text that is not a number makes
                // double.Parse throw. Example: "3" becomes 2. The 2 goes into dictPack and
                // CONF_QUANTITY and is posted to the server, and then the stock for 2 units is
                // looked up.
                holder.btnMinus.Click += async (object sender, EventArgs e) =>
                {
                    // The position is read from the Tag at click time, not captured from GetView,
                    // because the view may have been rebound to another row since it was inflated.
                    var p = (int)holder.btnMinus.Tag;
                    if(holder.edtConfQnty.Text == "")
                    {
                        return;
                    }
                    this.skuCode = holder.txtSkuCode.Text;
                    this.stock_flag = true;
                    double currentQunatity = double.Parse(holder.edtConfQnty.Text);
                    currentQunatity--;
                    // From 0, the result -1 is not stored. The pending entry for the row is
                    // dropped, the text stays "0", and the check further down then hides the icon
                    // and returns.
                    if (currentQunatity >= 0)
                    {
                        if (!dictPack.ContainsKey(p))
                        {
                            dictPack.Add(p, currentQunatity);
                        }
                        else
                        {
                            dictPack[p] = currentQunatity;
                        }
                        holder.edtConfQnty.Text = currentQunatity.ToString();
                        cartItems[p].CONF_QUANTITY = currentQunatity;
                        // The update is built from the item before any removal below, so it still
                        // carries this line's SKU, order type and key.
                        UpdateCartMinus(cartItems[p]);
                        // Reaching 0 removes the row. Positions after it shift down by one, and
                        // the dictPack keys for those rows shift with them.
                        if (currentQunatity == 0)
                        {
                            cartItems.Remove(cartItems[p]);
                            RemovePackAt(p);
                            lst.Adapter.NotifyDataSetChanged();
                        };
                    }
                    else
                    {
                            dictPack.Remove(p);
                    }
                    // When offline, the local change and the server post have already been made;
                    // only the stock lookup is skipped.
                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }
                    // A zero quantity means the row was removed above, so no stock lookup is made
                    // and the icon is hidden.
                    if (holder.edtConfQnty.Text=="0")
                    {
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        return;
                    }
                    DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                    // Stock is checked for the new quantity text at the dealer's plant. A result
                    // other than green, amber or red leaves the icon image unchanged.
                    StockStatus status = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);
                    if (status == null || status.status == false)
                    {
                        DialogService.Toast(Strings.STOCK_ERROR_MSG, 2000);
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        DialogService.HideLoading();
                        return;
                    }
                    else
                    {
                        if (status.result == "green")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.greenStock);
                            DialogService.HideLoading();

                        }
                        else if (status.result == "amber")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.amberStock);
                            DialogService.HideLoading();

                        }
                        else if (status.result == "red")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.redStock);
                            DialogService.HideLoading();

                        }
                        DialogService.HideLoading();

                    }
                    DialogService.HideLoading();
                };


                // Two-tap toggle. The first tap enables the quantity box and shows the save icon.
                // The second tap parses the typed value, stores and posts it, checks stock and
                // then restores the edit icon.
                holder.btnEdit.Click += async (object sender, EventArgs e) =>
                {
                    this.skuCode = holder.txtSkuCode.Text;
                    this.stock_flag = true;
                    if (!flag)
                    {
                        holder.edtConfQnty.Enabled = true;
                        holder.edtConfQnty.RequestFocus();
                        holder.btnEdit.SetImageResource(Resource.Drawable.save_edit);
                        flag = true;
                    }
                    else if (flag)
                    {
                        // The position comes from the quantity box's Tag, which GetView sets
                        // together with the buttons' Tags.
                        var p = (int)holder.edtConfQnty.Tag;
                        if(holder.edtConfQnty.Text == "")
                        {
                            return;
                        }
                        double currentQunatity = double.Parse(holder.edtConfQnty.Text);
                        // A negative typed value is not saved; it only drops the pending entry
                        // before edit mode is closed below.
                        if (currentQunatity >= 0)
                        {
                            if (!dictPack.ContainsKey(p))
                            {
                                dictPack.Add(p, currentQunatity);
                            }
                            else
                            {
                                dictPack[p] = currentQunatity;
                            }
                            holder.edtConfQnty.Text = currentQunatity.ToString();
                            cartItems[p].CONF_QUANTITY = currentQunatity;
                            // UpdateCartAdd sends the typed value as the new quantity and shows no
                            // message when the server rejects it.
                            UpdateCartAdd(cartItems[p]);
                            // This return and the failed-lookup return below skip the reset at the
                            // end, so the box stays enabled and the next tap saves again.
                            if (!ConnectivityService.IsConnected)
                            {
                                DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                                return;
                            }
                            // Saving 0 removes the row and resets edit mode here, because the
                            // return skips the normal reset at the end of the handler.
                            if (holder.edtConfQnty.Text == "0")
                            {
                                holder.imgStock.Visibility = ViewStates.Invisible;
                                cartItems.Remove(cartItems[p]);
                                RemovePackAt(p);
                                holder.edtConfQnty.Enabled = false;
                                holder.btnEdit.SetImageResource(Resource.Drawable.edit);
                                flag = false;
                                lst.Adapter.NotifyDataSetChanged();
                                return;
                            }
                            DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                            StockStatus status = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);
                            if (status == null || status.status == false)
                            {
                                DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                                holder.imgStock.Visibility = ViewStates.Invisible;
                                DialogService.HideLoading();
                                return;
                            }
                            else
                            {
                                if (status.result == "green")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.greenStock);
                                    DialogService.HideLoading();

                                }
                                else if (status.result == "amber")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.amberStock);
                                    DialogService.HideLoading();

                                }
                                else if (status.result == "red")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.redStock);
                                    DialogService.HideLoading();

                                }
                                DialogService.HideLoading();

                            }
                            DialogService.HideLoading();


                        }
                        else
                        {
                            dictPack.Remove(p);
                        }
                        // Edit mode closes here after a negative entry or after the stock lookup
                        // returned a status.
                        holder.edtConfQnty.Enabled = false;
                        holder.btnEdit.SetImageResource(Resource.Drawable.edit);
                        flag = false;

                    }                    
                };

                // Raises the quantity by one; for example, "2" becomes 3, which is then stored,
                // posted and checked for stock like the minus path.
                holder.btnPlus.Click += async (object sender, EventArgs e) =>
                {
                    var p = (int)holder.btnPlus.Tag;
                    if (holder.edtConfQnty.Text == "")
                    {
                        return;
                    }
                    double currentQunatity = double.Parse(holder.edtConfQnty.Text);
                    this.skuCode = holder.txtSkuCode.Text;
                    this.stock_flag = true;
                    currentQunatity += 1;
                    // Only a starting value of -1 or less reaches the else branch. For any value
                    // of 0 or more, the result is positive, so the zero check below is not met.
                    if (currentQunatity>0)
                    {
                        if (!dictPack.ContainsKey(p))
                        {
                            dictPack.Add(p, currentQunatity);
                        }
                        else
                        {
                            dictPack[p] = currentQunatity;
                        }
                        holder.edtConfQnty.Text = currentQunatity.ToString();
                        cartItems[p].CONF_QUANTITY = currentQunatity;
                        UpdateCartAdd(cartItems[p]);
                        if (!ConnectivityService.IsConnected)
                        {
                            DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                            return;
                        }
                        if (holder.edtConfQnty.Text == "0")
                        {
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            return;
                        }
                        DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                        StockStatus status = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);
                        if (status == null || status.status == false)
                        {
                            DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            DialogService.HideLoading();
                            return;
                        }
                        else
                        {
                            if (status.result == "green")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.greenStock);
                                DialogService.HideLoading();

                            }
                            else if (status.result == "amber")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.amberStock);
                                DialogService.HideLoading();

                            }
                            else if (status.result == "red")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.redStock);
                                DialogService.HideLoading();

                            }
                            DialogService.HideLoading();

                        }
                        DialogService.HideLoading();
                    }
                    else
                    {
                        dictPack.Remove(p);
                    }
                  
                };

                // Sends the server a quantity of 0 for this line, then removes it from the list.
                // dictPack keys after this row shift down with the rows.
                holder.btnDelete.Click += (object sender, EventArgs e) =>
                {
                        var p = (int)holder.btnDelete.Tag;
                        // The item is read before removal so the delete request carries this
                        // line's SKU, order type and key.
                        UpdateCartDelete(cartItems[p]);
                        cartItems.Remove(cartItems[p]);
                        RemovePackAt(p);

                        lst.Adapter.NotifyDataSetChanged();

                    return;
                };



                // Storing the holder lets later GetView calls with this recycled view skip
                // inflation and handler wiring.
                view.Tag = holder;
            }
            else
                holder = view.Tag as CartItemHolder;


            // Tags are rewritten on every bind so the handlers attached at inflation act on the
            // row that is shown now.
            holder.btnDelete.Tag = position;
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.btnEdit.Tag = position;
            holder.edtConfQnty.Tag = position;
            holder.txtSkuCode.Text = item.SKU_CODE;
            holder.txtSkuDes.Text = item.SKU_DESC;
            holder.txtOrderType.Text = item.PS_ORDERTYPE;
            holder.edtConfQnty.Text = item.CONF_QUANTITY.ToString();
            // dictPack and CONF_QUANTITY are set together by each handler that stores a value, so
            // both normally give the same number. The pending entry takes precedence.
            if (dictPack.ContainsKey(position))
            {
                holder.edtConfQnty.Text = dictPack[position].ToString();
            }
            else
            {
                holder.edtConfQnty.Text = item.CONF_QUANTITY.ToString();
            }
            // Only rows whose SKU equals the last-pressed row's SKU keep the icon visible. The
            // image shown is whichever one this recycled view last set, since no image is assigned
            // here.
            if (holder.txtSkuCode.Text == skuCode && this.stock_flag == true)
            {
                holder.imgStock.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.imgStock.Visibility = ViewStates.Invisible;
            }
            holder.txtRebateAmt.Text = item.RebateAmt.ToString();
            return view;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class CartItemHolder : Java.Lang.Object
        {
            public TextView txtOrderType,txtSkuCode,txtSkuDes;
            public Android.Widget.EditText edtConfQnty;
            public ImageView btnDelete;
            public ImageButton btnMinus, btnPlus,btnEdit;
            public ImageView imgStock;
            public TextView txtRebateAmt;
        }

        /// <summary>
        /// Drops the pending quantity at position p and moves later entries down by one.
        /// </summary>
        private void RemovePackAt(int p)
        {
            var shifted = new Dictionary<int, double>();
            foreach (var kv in dictPack)
            {
                // Example: keys {0, 2, 3} with p = 2 become {0, 2}. Key 0 stays, key 2 is dropped,
                // and key 3 moves to 2 to follow its row.
                if (kv.Key < p) shifted[kv.Key] = kv.Value;
                else if (kv.Key > p) shifted[kv.Key - 1] = kv.Value;
            }
            dictPack = shifted;
        }

        /// <summary>
        /// async void: the caller does not wait for it, so the stock check can run at the same
        /// time. Any failure closes the loading dialog and shows a message.
        /// </summary>
        private async void UpdateCartMinus(CartItemPSO item)
        {
            // Date and time come from the device's local clock, in day-month-year and 24-hour
            // formats.
            string appDate = DateTime.Now.ToString("dd-MM-yyyy");
            string appTime = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();
            DialogService.ShowLoading("Updating Cart....");
            // The request carries exactly one item, with the line's SKU, order type and key and
            // the new confirmed quantity as text.
            list.Add(new Items { sku = item.SKU_CODE, value = item.CONF_QUANTITY.ToString(),orderType=item.PS_ORDERTYPE,key=item.KEY}) ;
            // SKU_CODE must be at least eight characters long; the shade code is the four
            // characters starting at index 4, so "ABCD1234XY" gives "1234".
            string shade = item.SKU_CODE.Substring(4, 4);
            PSOCartItems liCart = new PSOCartItems();
            liCart.dealerCode = DealerInfo.dealerCode + "_01";
            liCart.cartId = Values.PSOCart_ID;
            liCart.delearPlantCode = DealerInfo.stpPlant;
            // The remaining fields are fixed values: project sales is the only order type set to
            // "true", the indicator is "R", and the stock indicator is always "green".
            liCart.aspectId = "00";
            liCart.paymentTerm = DealerInfo.paymentTermCode;
            liCart.ordertTypeUrgent = "false";
            liCart.orderTypeIbb = "false";
            liCart.orderTypeProjectSales = "true";
            liCart.stpCode = DealerInfo.stpCode;
            liCart.contractorCode = "";
            liCart.date = appDate;
            liCart.time = appTime;
            liCart.communicationType = "Phone";
            liCart.idendificationNo = DealerInfo.psoCode;
            liCart.scpName = "";
            liCart.scpNumber = "";
            liCart.orderBy = "dealer";
            liCart.remark = "";
            liCart.items = list;
            liCart.indicator = "R";
            liCart.stockindicator = "green";
            liCart.shadeCode = shade;
            // The "Updating Cart" dialog is replaced by "Please wait.." for the duration of the
            // server call.
            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");

            try
            {
                int ret = await OCCServices.UpdateCartPSO(liCart);
                DialogService.HideLoading();
                // A return value of 1 counts as success; any other value, or an exception, closes
                // the dialog and shows the retry message.
                if (ret.Equals(1))
                {
                    DialogService.HideLoading();
                }
                else
                {
                    DialogService.Toast("Cannot update cart now.Please try again later.", 2000);
                }
            }
            catch (Exception exc)
            {
                DialogService.HideLoading();
                DialogService.Toast("Cannot update cart now.Please try again later.", 2000);
            }
        }


        /// <summary>
        /// Builds the same request as UpdateCartMinus. A result other than 1, or an exception, only
        /// closes the loading dialog, with no message to the user.
        /// </summary>
        private async void UpdateCartAdd(CartItemPSO item)
        {
            string appDate = DateTime.Now.ToString("dd-MM-yyyy");
            string appTime = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();
            DialogService.ShowLoading("Updating Cart....");
            list.Add(new Items { sku = item.SKU_CODE, value = item.CONF_QUANTITY.ToString(), orderType = item.PS_ORDERTYPE, key = item.KEY });
            // The same eight-character minimum on SKU_CODE applies here for the shade code.
            string shade = item.SKU_CODE.Substring(4, 4);
            PSOCartItems liCart = new PSOCartItems();
            liCart.dealerCode = DealerInfo.dealerCode + "_01";
            liCart.cartId = Values.PSOCart_ID;
            liCart.delearPlantCode = DealerInfo.stpPlant;
            liCart.aspectId = "00";
            liCart.paymentTerm = DealerInfo.paymentTermCode;
            liCart.ordertTypeUrgent = "false";
            liCart.orderTypeIbb = "false";
            liCart.orderTypeProjectSales = "true";
            liCart.stpCode = DealerInfo.stpCode;
            liCart.contractorCode = "";
            liCart.date = appDate;
            liCart.time = appTime;
            liCart.communicationType = "Phone";
            liCart.idendificationNo = DealerInfo.psoCode;
            liCart.scpName = "";
            liCart.scpNumber = "";
            liCart.orderBy = "dealer";
            liCart.remark = "";
            liCart.items = list;
            liCart.indicator = "R";
            liCart.stockindicator = "green";
            liCart.shadeCode = shade;
            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");

            try
            {
                int ret = await OCCServices.UpdateCartPSO(liCart);
                DialogService.HideLoading();
                if (ret.Equals(1))
                {
                    DialogService.HideLoading();
                }
            }
            catch (Exception exc)
            {
                DialogService.HideLoading();
            }
        }


        /// <summary>
        /// Same request as the other update methods, except that the item value is always "0", so
        /// the server line is zeroed whatever CONF_QUANTITY holds.
        /// </summary>
        private async void UpdateCartDelete(CartItemPSO item)
        {
            string appDate = DateTime.Now.ToString("dd-MM-yyyy");
            string appTime = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();
            DialogService.ShowLoading("Updating Cart....");
            // A fixed "0" rather than CONF_QUANTITY is what marks this line as deleted on the
            // server.
            list.Add(new Items { sku = item.SKU_CODE, value ="0", orderType = item.PS_ORDERTYPE, key = item.KEY });
            string shade = item.SKU_CODE.Substring(4, 4);
            PSOCartItems liCart = new PSOCartItems();
            liCart.dealerCode = DealerInfo.dealerCode + "_01";
            liCart.cartId = Values.PSOCart_ID;
            liCart.delearPlantCode = DealerInfo.stpPlant;
            liCart.aspectId = "00";
            liCart.paymentTerm = DealerInfo.paymentTermCode;
            liCart.ordertTypeUrgent = "false";
            liCart.orderTypeIbb = "false";
            liCart.orderTypeProjectSales = "true";
            liCart.stpCode = DealerInfo.stpCode;
            liCart.contractorCode = "";
            liCart.date = appDate;
            liCart.time = appTime;
            liCart.communicationType = "Phone";
            liCart.idendificationNo = DealerInfo.psoCode;
            liCart.scpName = "";
            liCart.scpNumber = "";
            liCart.orderBy = "dealer";
            liCart.remark = "";
            liCart.items = list;
            liCart.indicator = "R";
            liCart.stockindicator = "green";
            liCart.shadeCode = shade;
            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");

            try
            {
                int ret = await OCCServices.UpdateCartPSO(liCart);
                DialogService.HideLoading();
                if (ret.Equals(1))
                {
                    DialogService.HideLoading();
                }
            }
            catch (Exception exc)
            {
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Posts a single CartItem through OCCServices.updateCart. The unit is "PCS", Amount is
        /// empty, Date is the current time and Action is the given value; the returned string is
        /// not inspected.
        /// </summary>
        private async void UpdateLineItems(CartItem item,string action)
        {
            

            DialogService.ShowLoading("Updating Cart....");
            CartItem CartItem = new CartItem
            {
                SKU_CODE = item.SKU_CODE,
                SKU_DESC = item.SKU_DESC,
                UNIT = "PCS",
                QUANTITY = item.QUANTITY,
                CONF_QUANTITY = item.CONF_QUANTITY,
                CONVERSION = item.CONVERSION,
                Amount = "",
                Date = DateTime.Now,
                Action = action
            };
            try
            {
                List<CartItem> list = new List<CartItem>();
                list.Add(CartItem);
                string ret = await OCCServices.updateCart(list);

            }
            catch (Exception exc)
            {
                DialogService.HideLoading();
            }
            DialogService.HideLoading();
        }
        public override int Count
        {
            get
            {
                // A null cartItems yields a count of 0 through the caught exception.
                try
                {
                    return cartItems.Count;
                }
                catch(Exception e)
                {
                    return 0;
                }
            }
        }

        public override CartItemPSO this[int position]
        {
            get { return cartItems[position]; }
        }
    }
}
