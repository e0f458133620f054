/*
 * Shows a list of order lines read-only, reusing recycled rows through a view holder kept in each
 * row's Tag. GetView copies order type, material code, description, net price and quantity from
 * the line at each position. No text typed into the boxes is written back to the list.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FenviLix.Droid.Adapters;
using FenviLix.Models;
using FenviLix.Models.Extension;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using Xamarin.Essentials;

namespace FenviLix.Droid.Adapters
{
    class OrderDetailsAdapter : BaseAdapter<ProdInfo_OrderInfo>
    {
        List<ProdInfo_OrderInfo> cartItems;
        Context context;
        DatabaseService db;
        ListView lst;

        bool flag;


        /// <summary>
        /// Keeps the caller's list by reference, so changes the caller makes to it appear on the
        /// next redraw.
        /// </summary>
        public OrderDetailsAdapter(Context context, ListView lst,List<ProdInfo_OrderInfo> cartItems) : base()
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
        }

        /// <summary>
        /// Returns the position converted to a Java object, not the line; the indexer returns the
        /// line.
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
        /// Child views are looked up only when a row is inflated. All text is set on every call
        /// because a recycled row may now show a different line.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            OrderDetailsAdapterViewHolder holder;
            var product = cartItems[position];
            if (view == null)
            {
                var inflator = LayoutInflater.From(parent.Context);
                view = inflator.Inflate(Resource.Layout.layout_createorder_view, parent, false);

                holder = new OrderDetailsAdapterViewHolder();

                holder.txtOrderType = view.FindViewById<TextView>(Resource.Id.txtOrderType);
                holder.txtSkuCode = view.FindViewById<TextView>(Resource.Id.txtSkuCode);
                holder.txtSkuDes = view.FindViewById<TextView>(Resource.Id.txtSkuDes);
                holder.edtConfQnty = view.FindViewById<EditText>(Resource.Id.edtConfQnty);
                holder.edtNetPrice = view.FindViewById<EditText>(Resource.Id.edtNetPrice);


                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as OrderDetailsAdapterViewHolder;


            }
            holder.edtConfQnty.Tag = position;


            holder.txtOrderType.Text = product.orderType;

            holder.txtSkuCode.Text = product.materialCode;


            // For order types other than "R", "SS" and "DS" the description is not set, so a
            // recycled row keeps its previous text.
            if (product.orderType == "R")
            {
                holder.txtSkuDes.Text = product.materialDesc;
            }
            else if (product.orderType == "SS" || product.orderType == "DS")
            {
                holder.txtSkuDes.Text = product.skuDescription;
            }

            holder.edtNetPrice.Text = product.netPrice;
            // The quantity is shown exactly as stored, fraction included, whereas
            // ApproveOrderDetailsAdapter truncates it.
            holder.edtConfQnty.Text = product.quantity.ToString();



            return view;
        }

        /// <summary>
        /// A null list makes Count throw NullReferenceException, which this turns into zero rows.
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

        public override ProdInfo_OrderInfo this[int position]
        {
            get
            {
                return cartItems[position];
            }
        }
    }
    /// <summary>
    /// Caches a row's controls; the Java.Lang.Object base lets View.Tag hold it.
    /// </summary>
    class OrderDetailsAdapterViewHolder : Java.Lang.Object
    {


        public TextView txtSkuCode;
        public TextView txtSkuDes;
        public TextView txtOrderType;
        public EditText edtConfQnty;
        public EditText edtNetPrice;
    }
}
