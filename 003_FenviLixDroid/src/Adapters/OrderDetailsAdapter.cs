/*
 * Shows a list of order lines in a ListView, one row per ProdInfo_OrderInfo in the list passed to
 * the constructor. GetView inflates order_list_item only when no recycled row is offered. It
 * caches the row's five widgets in an OrderDetailsAdapterViewHolder stored on the view's Tag, then
 * fills them from the item at that position on every call. The adapter keeps the caller's list
 * rather than a copy, so later changes to it are read on the next GetView call.
 */
using System;
using System.Collections.Generic;
using FenviLix.Models.HybrisDataModels;
using Android.Widget;
using Android.Views;
using Android.Content;
using FenviLix.Services;

namespace FenviLix.Droid.Adapters
{
    class OrderDetailsAdapter : BaseAdapter<ProdInfo_OrderInfo>
    {
        /// <summary>
        /// objects to access data 
        /// </summary>
        List<ProdInfo_OrderInfo> cartItems;
        Context context;
        DatabaseService db;
        ListView lst;
        bool flag;
        /// <summary>
        /// Instantiate the adapter with the order items
        /// </summary>
        /// <param name="cartItems">List of order items</param>
        public OrderDetailsAdapter(Context context, ListView lst, List<ProdInfo_OrderInfo> cartItems) : base()
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
        }

        /// <summary>
        /// Returns the position itself, wrapped as a Java object, rather than the order item; the
        /// typed indexer below is what returns the item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Create and poupulate a View containing the appropriate item data for the specified posiiton.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            OrderDetailsAdapterViewHolder holder;
            // The list is indexed directly, so a position past its end throws instead of yielding
            // an empty row.
            var cartItem = cartItems[position];

            // A null convertView means no recycled row is available, so the layout is inflated and
            // its widgets are looked up once; later calls reach them through Tag.
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.order_list_item, parent, false);
                holder = new OrderDetailsAdapterViewHolder();

                holder.txtOrderType = view.FindViewById<TextView>(Resource.Id.text_order_type);
                holder.txtSkuCode = view.FindViewById<TextView>(Resource.Id.txt_sku_code);
                holder.txtSkuDes = view.FindViewById<TextView>(Resource.Id.txt_sku_des);
                holder.edtConfQnty = view.FindViewById<EditText>(Resource.Id.edit_conf_qty);
                holder.edtNetPrice = view.FindViewById<EditText>(Resource.Id.edit_net_price);
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as OrderDetailsAdapterViewHolder;
            }
            // The quantity box carries its row's position, rewritten on each bind because a
            // recycled row may now show a different item.
            holder.edtConfQnty.Tag = position;
            holder.txtOrderType.Text = cartItem.orderType;
            holder.txtSkuCode.Text = cartItem.materialCode;
            // Only "R", "SS" and "DS" set the description; for any other order type this bind
            // leaves the description untouched, so a recycled row keeps the text it showed before.
            if (cartItem.orderType == "R")
            {
                holder.txtSkuDes.Text = cartItem.materialDesc;
            }
            else if (cartItem.orderType == "SS" || cartItem.orderType == "DS")
            {
                holder.txtSkuDes.Text = cartItem.skuDescription;
            }
            holder.edtNetPrice.Text = cartItem.netPrice;
            holder.edtConfQnty.Text = cartItem.quantity.ToString();
            return view;
        }

        public override int Count
        {
            get
            {
                // A null list makes Count throw, which is caught here so the list shows as empty.
                try
                {
                    return cartItems.Count;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public override ProdInfo_OrderInfo this[int position]
        {
            get { return cartItems[position]; }
        }

    }
    /// <summary>
    /// Holds a row's widgets so GetView can refill them without repeated FindViewById lookups.
    /// </summary>
    class OrderDetailsAdapterViewHolder : Java.Lang.Object
    {
        //Your adapter views to re-use
        public TextView txtSkuCode;
        public TextView txtSkuDes;
        public TextView txtOrderType;
        public EditText edtConfQnty;
        public EditText edtNetPrice;
    }
}
