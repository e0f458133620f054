/*
 * Shows a project-sales cart as list rows with minus, plus, edit and delete controls, and sends
 * each quantity change to the server. GetView inflates a row and wires its click handlers once,
 * then restamps the controls' Tag with the current position on every bind, so a handler works on
 * whatever item the row shows at click time. A quantity change is written to cartItems and
 * dictPack, then sent through UpdateCartMinus or UpdateCartAdd. Plus, minus and edit then query
 * stock status and colour the row's stock image. A removal shifts dictPack with RemovePackPosition
 * before the item leaves cartItems, and the shared skuCode and stock_flag fields decide which rows
 * keep their stock image visible on redraw.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;

namespace FenviLix.Droid
{
    public class CartListPSOAdapter : BaseAdapter<CartItemPSO>
    {
        /// <summary>
        /// The caller's list itself, not a copy, so removals made by the row handlers also change
        /// the list the caller holds.
        /// </summary>
        private List<CartItemPSO> cartItems;
        private List<CartItemPSO> updatedCarts;
        private Context context;
        /// <summary>
        /// The handlers refresh through this ListView's adapter after a removal, so it must be the
        /// list this adapter is attached to.
        /// </summary>
        ListView lst;
        /// <summary>
        /// Set when the edit button opens a row's quantity box and cleared when a commit completes.
        /// </summary>
        bool flag;
        /// <summary>
        /// Together with skuCode, marks the last SKU whose quantity was stepped or edited. GetView
        /// keeps the stock image visible only on rows with that SKU code, and that can be several
        /// rows if codes repeat.
        /// </summary>
        bool stock_flag;
        string skuCode = "";

        /// <summary>
        /// Holds quantities the user has typed or stepped, keyed by list position, so a recycled
        /// row shows the edited value. Keys are positions, and are shifted down when a removal
        /// shifts the list.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        /// <summary>
        /// Keeps references only. The list is read at each GetView and Count call, so later changes
        /// to it show after the next refresh.
        /// </summary>
        public CartListPSOAdapter(Context context, ListView lst, List<CartItemPSO> cartItems)
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
            updatedCarts = cartItems;
        }

        /// <summary>
        /// Ids are positions, so an item's id changes when an earlier row is removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CartItemHolder holder;
            View row = convertView;
            // Read before the recycle check, so position must be a valid index into cartItems at
            // bind time.
            var item = cartItems[position];

            // Handlers are attached only here, once per inflated view. That is why they read the
            // position from a Tag instead of capturing position or item, which would go stale when
            // the view is recycled.
            if (row == null)
            {
                
                row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.fragment_cartlist_pso_items, parent, false);
                holder = new CartItemHolder();
                holder.txtOrderType = row.FindViewById<TextView>(Resource.Id.txt_Psoordertype);
                holder.txtSkuCode = row.FindViewById<TextView>(Resource.Id.txt_Skucode);
                holder.txtSkuDes = row.FindViewById<TextView>(Resource.Id.txt_Skudescription);
                holder.imgStock = row.FindViewById<ImageView>(Resource.Id.img_stock);
                holder.edtConfQnty = row.FindViewById<EditText>(Resource.Id.edt_Qnty);
                holder.btnDelete = row.FindViewById<ImageView>(Resource.Id.btn_Delete);
                holder.btnMinus = row.FindViewById<ImageButton>(Resource.Id.btn_Minus);
                holder.btnPlus = row.FindViewById<ImageButton>(Resource.Id.btn_Plus);
                holder.btnEdit = row.FindViewById<ImageButton>(Resource.Id.btn_Edit);
                holder.txtRebateAmt = row.FindViewById<TextView>(Resource.Id.txt_RebateAmt);
             


                // Steps the quantity down by one. For example, "3" becomes 2, which is stored,
                // sent and stock-checked. "1" becomes 0, and the item is sent as 0 and then
                // removed from the list. "0" becomes -1, so only the override is dropped, nothing
                // is sent, and the stock image is hidden.
                holder.btnMinus.Click += async (sender, e) =>
                {
                    int tag1 = (int)holder.btnMinus.Tag;

                    // An empty box means nothing is typed yet, so the click returns before
                    // parsing.
                    if(holder.edtConfQnty.Text == "")
                    {
                        return;
                    }


                    // Set before any await, so a redraw during the stock request keeps this SKU's
                    // image visible.
                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                     


                    double edtPackNewValue = Double.Parse(holder.edtConfQnty.Text);
                    edtPackNewValue -= 1;
                    if(edtPackNewValue >= 0)
                    {
                        if (!dictPack.ContainsKey(tag1))
                        {
                            dictPack.Add(tag1, edtPackNewValue);
                        }
                        else
                        {
                            dictPack[tag1] = edtPackNewValue;
                        }

                        holder.edtConfQnty.Text = edtPackNewValue.ToString();
                        // Must come before UpdateCartMinus, which reads CONF_QUANTITY to build the
                        // request value.
                        cartItems[tag1].CONF_QUANTITY = edtPackNewValue;
                        // Starts the cart update without awaiting it, so the stock query below
                        // proceeds while the update may still be running.
                        UpdateCartMinus(cartItems[tag1]);

                        // At zero the row goes away. The overrides are shifted first and the item
                        // is removed second, so entry keys still match the positions of the
                        // remaining items.
                        if(edtPackNewValue == 0)
                        {
                            RemovePackPosition(tag1);
                            cartItems.Remove(cartItems[tag1]);
                            ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();
                        }
                        
                    }
                    else
                    {
                        dictPack.Remove(tag1);
                    }

                    // Checked after the cart update has started, so going offline here only skips
                    // the stock lookup.
                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }

                    // Quantity zero, including the row just removed, needs no stock lookup, so the
                    // image is hidden instead.
                    if (holder.edtConfQnty.Text == "0")
                    {
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        return;
                    }

                    DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                    // Asks for stock of this SKU at the dealer's plant for the quantity now in the
                    // box.
                    var result = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);
                    if (result == null)
                    {
                        DialogService.Toast(Strings.STOCK_ERROR_MSG, 2000);
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        DialogService.HideLoading();
                        return;
                    }

                    // Each of green, amber and red selects a drawable and shows the image. Any
                    // other result with a true status leaves the image as it was. A false status
                    // clears it and shows a toast.
                    if (result.status)
                    {
                        if (result.result == "green")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.green);
                            DialogService.HideLoading();
                        }
                        else if (result.result == "amber")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.orange);
                            DialogService.HideLoading();
                        }
                        else if (result.result == "red")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.redberger);
                            DialogService.HideLoading();
                        }

                    }
                    else
                    {
                        DialogService.Toast(Strings.STOCK_ERROR_MSG, 2000);
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        DialogService.HideLoading();
                        return;
                    }

                    DialogService.HideLoading();
                    DialogService.HideLoading();
                };

                // Works as a toggle on the row's own box. The first click enables the box for
                // typing, and the next click commits the typed value. For example, typing "12" and
                // clicking stores 12, sends it with UpdateCartAdd, checks stock for "12" and
                // disables the box again.
                holder.btnEdit.Click += async (sender, e) =>
                {
                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                    // The row's own box state decides the step, so each row toggles on its own.
                    if (!holder.edtConfQnty.Enabled)
                    {
                        holder.edtConfQnty.Enabled = true;
                        holder.edtConfQnty.RequestFocus();
                        holder.btnEdit.SetImageResource(Resource.Drawable.ic_done);
                        flag = true;
                    }
                    else
                    {
                        // The box carries the same position Tag that GetView stamps on the
                        // buttons.
                        int tag2 = (int)holder.edtConfQnty.Tag;

                        // An empty box leaves edit mode open, with the done icon still showing, so
                        // the user can type and click again.
                        if (holder.edtConfQnty.Text == "")
                        {
                            return;
                        }
                        double edtPackNewValue = Double.Parse(holder.edtConfQnty.Text);
                        if (edtPackNewValue >= 0)
                        {
                            if (!dictPack.ContainsKey(tag2))
                            {
                                dictPack.Add(tag2, edtPackNewValue);
                            }
                            else
                            {
                                dictPack[tag2] = edtPackNewValue;
                            }

                            // Rewrites the box in parsed form. For example, "007" becomes "7" and
                            // "00" becomes "0", so the zero check below sees the normalised text.
                            holder.edtConfQnty.Text = edtPackNewValue.ToString();
                            cartItems[tag2].CONF_QUANTITY = edtPackNewValue;
                            UpdateCartAdd(cartItems[tag2]);

                            // Each early return in this branch leaves the box enabled and the done
                            // icon in place, so a later click commits again.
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
                            var results = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);

                            if (results == null)
                            {
                                DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                                holder.imgStock.Visibility = ViewStates.Invisible;
                                DialogService.HideLoading();
                                return;
                            }

                            if (results.status)
                            {
                                if (results.result == "green")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.green);
                                    DialogService.HideLoading();
                                }
                                else if (results.result == "amber")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.orange);
                                    DialogService.HideLoading();
                                }
                                else if (results.result == "red")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.redberger);
                                    DialogService.HideLoading();
                                }

                            }
                            else
                            {



                                DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);

                                holder.imgStock.Visibility = ViewStates.Invisible;
                                DialogService.HideLoading();
                                return;
                            }

                            DialogService.HideLoading();
                            DialogService.HideLoading();
                        }
                        else
                        {
                            // A negative typed value drops the override and sends nothing. The box
                            // then closes, still showing the negative text until the next bind.
                            dictPack.Remove(tag2);
                        }

                        // Reached after a completed stock lookup or a negative value, and closes
                        // edit mode.
                        holder.edtConfQnty.Enabled = false;
                        holder.btnEdit.SetImageResource(Resource.Drawable.ic_mode_edit);
                        flag = false;
                    }
                };


                // Steps the quantity up by one. For example, "2" becomes 3, which is stored, sent
                // with UpdateCartAdd and stock-checked. From any value of zero or more the result
                // is positive, so the else branch needs a box holding less than -1.
                holder.btnPlus.Click += async (sender, e) =>
                {
                    int tag3 = (int)holder.btnPlus.Tag;

                    if (holder.edtConfQnty.Text == "")
                    {
                        return;
                    }

                    double edtPackNewValue = Double.Parse(holder.edtConfQnty.Text);

                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                    
                    edtPackNewValue += 1;
                    if (edtPackNewValue > 0)
                    {
                        if (!dictPack.ContainsKey(tag3))
                        {
                            dictPack.Add(tag3, edtPackNewValue);
                        }
                        else
                        {
                            dictPack[tag3] = edtPackNewValue;
                        }

                        holder.edtConfQnty.Text = edtPackNewValue.ToString();
                        cartItems[tag3].CONF_QUANTITY = edtPackNewValue;
                        UpdateCartAdd(cartItems[tag3]);

                        if (!ConnectivityService.IsConnected)
                        {
                            DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                            return;
                        }

                        // Only a box that held "-1" reaches zero here.
                        if (holder.edtConfQnty.Text == "0")
                        {
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            return;
                        }

                        DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                        var resultss = await OCCServices.getStockStatus(holder.txtSkuCode.Text, DealerInfo.stpPlant, holder.edtConfQnty.Text);
                        if (resultss == null)
                        {
                            DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            DialogService.HideLoading();
                            return;
                        }

                        if (resultss.status)
                        {
                            if (resultss.result == "green")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.green);
                                DialogService.HideLoading();
                            }
                            else if (resultss.result == "amber")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.orange);
                                DialogService.HideLoading();
                            }
                            else if (resultss.result == "red")
                            {
                                holder.imgStock.Visibility = ViewStates.Visible;
                                holder.imgStock.SetImageResource(Resource.Drawable.redberger);
                                DialogService.HideLoading();
                            }

                        }
                        else
                        {
                            DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            DialogService.HideLoading();
                            return;
                        }

                        DialogService.HideLoading();
                        DialogService.HideLoading();
                    }
                    else
                    {
                        dictPack.Remove(tag3);
                    }
                };



                // Deletes without a stock lookup. The server gets a quantity of "0" for the item,
                // then the overrides shift and the item is removed.
                holder.btnDelete.Click += (sender, e) =>
                {
                    int tag = (int)holder.btnDelete.Tag;

                    // Called before the list removal, so it still receives the item at this
                    // position.
                    UpdateCartDelete(cartItems[tag]);
                    RemovePackPosition(tag);
                    cartItems.Remove(cartItems[tag]);
                    ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();
                };

                // Stores the holder on the view so a recycled row skips the lookups and handler
                // wiring.
                row.Tag = holder;
            }
            else
            {
                holder = row.Tag as CartItemHolder;
            }

            // Restamped on every bind because recycled views move between positions and the
            // handlers depend on these values.
            holder.btnDelete.Tag = (position);
            holder.btnMinus.Tag = (position);
            holder.btnPlus.Tag = (position);
            holder.btnEdit.Tag = (position);
            holder.edtConfQnty.Tag = (position);
            holder.txtSkuCode.Text = item.SKU_CODE;
            holder.txtSkuDes.Text = item.SKU_DESC;
            holder.txtOrderType.Text = item.PS_ORDERTYPE;

            holder.edtConfQnty.Text = item.CONF_QUANTITY.ToString();
            // A stored override wins over the model quantity for this position.
            if (dictPack.ContainsKey(position))
            {
                holder.edtConfQnty.Text = dictPack[position].ToString();
            }
            else
            {
                holder.edtConfQnty.Text = item.CONF_QUANTITY.ToString();
            }

            // Only visibility is decided here. The drawable stays whatever was last set on this
            // image view.
            if (holder.txtSkuCode.Text == skuCode && stock_flag)
            {
                holder.imgStock.Visibility = ViewStates.Visible;
            } else
            {
                holder.imgStock.Visibility = ViewStates.Invisible;
            }

            holder.txtRebateAmt.Text = item.RebateAmt.ToString();

            return row;
        }

        /// <summary>
        /// Sends the item's current CONF_QUANTITY as a one-item cart update. SKU_CODE must have at
        /// least eight characters, because the shade code is characters five to eight. For example,
        /// "ABCDEFGHIJ" gives "EFGH".
        /// </summary>
        private async void UpdateCartMinus(CartItemPSO item)
        {
            

            // Date and time come from the device clock in local time, as day-month-year and
            // 24-hour hours:minutes.
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string time = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();

            DialogService.ShowLoading("Updating Cart....");


            list.Add(new Items() { sku = item.SKU_CODE, value = item.CONF_QUANTITY.ToString(), orderType = item.PS_ORDERTYPE, key = item.KEY });
            string shadeCode = (item.SKU_CODE).Substring(4, 4);

            PSOCartItems obj = new PSOCartItems();
            // The dealer code is sent with "_01" appended.
            obj.dealerCode = DealerInfo.dealerCode + "_01";
            obj.cartId = Values.PSOCart_ID;
            obj.delearPlantCode = DealerInfo.stpPlant;
            obj.aspectId = "00";
            obj.paymentTerm = DealerInfo.paymentTermCode;
            obj.ordertTypeUrgent = "false";
            obj.orderTypeIbb = "false";
            obj.orderTypeProjectSales = "true";
            obj.stpCode = DealerInfo.stpCode;
            obj.contractorCode = "";
            obj.date = date;
            obj.time = time;
            obj.communicationType = "Phone";
            obj.idendificationNo = DealerInfo.psoCode;
            obj.scpName = "";
            obj.scpNumber = "";
            obj.orderBy = "dealer";
            obj.remark = "";
            // The list always holds exactly the one item passed in.
            obj.items = list;

            obj.indicator = "R";
            obj.stockindicator = "green";
            obj.shadeCode = shadeCode;

            // Swaps the first loading message for a second one just before the network call.
            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");
            try
            {
                var cart = await OCCServices.UpdateCartPSO(obj);
                DialogService.HideLoading();
                if (cart.Equals(1))
                {
                    DialogService.HideLoading();
                }

            }
            catch (Exception)
            {
                DialogService.HideLoading();
                DialogService.Toast("Cannot update cart now.Please try again later.", 2000);
            }
        }

        /// <summary>
        /// Builds the same request as UpdateCartMinus from the item's current CONF_QUANTITY, and
        /// plus and edit call it. On failure it only hides the loader and shows no toast.
        /// </summary>
        private async void UpdateCartAdd(CartItemPSO item)
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string time = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();

            DialogService.ShowLoading("Updating Cart....");


            // The SKU code needs at least eight characters for the shade-code substring.
            list.Add(new Items() { sku = item.SKU_CODE, value = item.CONF_QUANTITY.ToString(), orderType = item.PS_ORDERTYPE, key = item.KEY });
            string shadeCode = (item.SKU_CODE).Substring(4, 4);

            PSOCartItems obj = new PSOCartItems();
            obj.dealerCode = DealerInfo.dealerCode + "_01";
            obj.cartId = Values.PSOCart_ID;
            obj.delearPlantCode = DealerInfo.stpPlant;
            obj.aspectId = "00";
            obj.paymentTerm = DealerInfo.paymentTermCode;
            obj.ordertTypeUrgent = "false";
            obj.orderTypeIbb = "false";
            obj.orderTypeProjectSales = "true";
            obj.stpCode = DealerInfo.stpCode;
            obj.contractorCode = "";
            obj.date = date;
            obj.time = time;
            obj.communicationType = "Phone";
            obj.idendificationNo = DealerInfo.psoCode;
            obj.scpName = "";
            obj.scpNumber = "";
            obj.orderBy = "dealer";
            obj.remark = "";
            obj.items = list;

            obj.indicator = "R";
            obj.stockindicator = "green";
            obj.shadeCode = shadeCode;

            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");
            try
            {
                var cart = await OCCServices.UpdateCartPSO(obj);
                DialogService.HideLoading();
                if (cart.Equals(1))
                {
                    DialogService.HideLoading();
                }

            }
            catch (Exception)
            {
                DialogService.HideLoading();
            }
        }


        /// <summary>
        /// Builds the same request as the other updates, but always sends "0" as the quantity,
        /// whatever CONF_QUANTITY holds.
        /// </summary>
        private async void UpdateCartDelete(CartItemPSO item)
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string time = DateTime.Now.ToString("HH:mm");

            List<Items> list = new List<Items>();

            DialogService.ShowLoading("Updating Cart....");


            list.Add(new Items() { sku = item.SKU_CODE, value = "0", orderType = item.PS_ORDERTYPE, key = item.KEY });
            string shadeCode = (item.SKU_CODE).Substring(4, 4);

            PSOCartItems obj = new PSOCartItems();
            obj.dealerCode = DealerInfo.dealerCode + "_01";
            obj.cartId = Values.PSOCart_ID;
            obj.delearPlantCode = DealerInfo.stpPlant;
            obj.aspectId = "00";
            obj.paymentTerm = DealerInfo.paymentTermCode;
            obj.ordertTypeUrgent = "false";
            obj.orderTypeIbb = "false";
            obj.orderTypeProjectSales = "true";
            obj.stpCode = DealerInfo.stpCode;
            obj.contractorCode = "";
            obj.date = date;
            obj.time = time;
            obj.communicationType = "Phone";
            obj.idendificationNo = DealerInfo.psoCode;
            obj.scpName = "";
            obj.scpNumber = "";
            obj.orderBy = "dealer";
            obj.remark = "";
            obj.items = list;

            obj.indicator = "R";
            obj.stockindicator = "green";
            obj.shadeCode = shadeCode;

            DialogService.HideLoading();
            DialogService.ShowLoading("Please wait..");
            try
            {
                // The adapter has already removed the row by the time this call finishes, and the
                // outcome does not restore it.
                var cart = await OCCServices.UpdateCartPSO(obj);
                DialogService.HideLoading();
                if (cart.Equals(1))
                {
                    DialogService.HideLoading();
                }

            }
            catch (Exception)
            {
                DialogService.HideLoading();
                DialogService.Toast("Cannot update cart now.Please try again later.", 2000);
            }
        }


        /// <summary>
        /// Copies the line into a new CartItem with unit "PCS", an empty amount, the current time
        /// and the given action, and sends it through updateCart. The loader is hidden whether the
        /// call succeeds or fails.
        /// </summary>
        private async void UpdateLineItems(CartItem item, string action)
        {
            DialogService.ShowLoading("Updating Cart....");
            CartItem it = new CartItem()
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
                var result = await OCCServices.updateCart(new List<CartItem> { it });
            }
            catch (Exception e)
            {
                DialogService.HideLoading();
            }
            DialogService.HideLoading();
        }




        /// <summary>
        /// Keeps overrides aligned after the item at position is removed. Entries below it keep
        /// their keys, the entry at it is dropped, and entries above it move down by one. For
        /// example, {1:4, 2:5, 3:6} with position 1 becomes {1:5, 2:6}.
        /// </summary>
        private void RemovePackPosition(int position)
        {
            var shifted = new Dictionary<int, double>();
            foreach (var entry in dictPack)
            {
                if (entry.Key < position)
                    shifted[entry.Key] = entry.Value;
                else if (entry.Key > position)
                    shifted[entry.Key - 1] = entry.Value;
            }
            // A new dictionary replaces the old one, so entries are never overwritten while being
            // shifted.
            dictPack = shifted;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class CartItemHolder : Java.Lang.Object
        {
            public TextView txtOrderType;
            public TextView txtSkuCode;
            public TextView txtSkuDes;
            public EditText edtConfQnty;
            public ImageView btnDelete;
            public ImageButton btnMinus;
            public ImageButton btnPlus;
            public ImageButton btnEdit;
            public ImageView imgStock;
            public TextView txtRebateAmt;
        }


        /// <summary>
        /// Returns 0 when cartItems is null, because the resulting exception is caught.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return cartItems.Count;
                }
                catch (Exception e)
                {
                    return 0;
                }



            }
        }

        /// <summary>
        /// Gives the CartItemPSO at position. It throws for an out-of-range position.
        /// </summary>
        public override CartItemPSO this[int position]
        {
            get
            {
                return cartItems[position];
            }
        }
    }
}
