/*
 * Feeds an Android list with one row per cart item. Each row shows the SKU code, description,
 * confirmed and allocated quantities and unit, and an icon and text color that compare the two
 * quantities. A row is inflated only the first time. Its child views are cached in a holder kept
 * in the row's Tag, and reused rows get new values written into those cached views.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Droid
{
    public class ConfirmationListAdapter : BaseAdapter<CartItem>
    {
        /// <summary>
        /// The constructor stores the caller's list reference without copying it, so later changes
        /// to that list appear the next time the list view asks for the count or a row.
        /// </summary>
        List<CartItem> cartItems;

        public ConfirmationListAdapter(List<CartItem> cartItems)
        {
            this.cartItems = cartItems;
        }

        public override CartItem this[int position]
        {
            get { return cartItems[position]; }
        }

        public override int Count
        {
            get
            {

                // Count reports 0 instead of throwing if reading the count fails, for example when
                // a null list was passed to the constructor.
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
        /// <summary>
        /// The id is just the position, so an id only refers to the same item while the list order
        /// stays unchanged.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            CartItemHolder cartItemHolder;
            CartItem item = cartItems[position];

            // A null convertView means there is no recycled row: inflate one and look up each
            // child view once, so reused rows skip FindViewById.
            if (row == null)
            {
                row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_confirmation_selection, parent, false);
                cartItemHolder = new CartItemHolder();


                cartItemHolder.txtSkuCode = row.FindViewById<TextView>(Resource.Id.txtSkuCode_LIC);
                cartItemHolder.txtSkuDes = row.FindViewById<TextView>(Resource.Id.txtSkuDes_LIC);
                cartItemHolder.txtQnty = row.FindViewById<TextView>(Resource.Id.txtQnty_LIC);
                cartItemHolder.txtAllocQnty = row.FindViewById<TextView>(Resource.Id.txtAllocQnty_LIC);
                cartItemHolder.txtUnit = row.FindViewById<TextView>(Resource.Id.txtUnit_LIC);
                cartItemHolder.txtUnit1 = row.FindViewById<TextView>(Resource.Id.txtUnit1_LIC);
                cartItemHolder.imgConfQnty = row.FindViewById<ImageView>(Resource.Id.imgconfqnty_fa_fa_LIC);
                row.Tag = cartItemHolder;

            }
            else
            {
                // This cast only works because every row is created by this method with a holder
                // in its Tag.
                cartItemHolder = row.Tag as CartItemHolder;
            }



            cartItemHolder.txtSkuCode.Text = item.SKU_CODE;
            cartItemHolder.txtSkuDes.Text = item.SKU_DESC;

            cartItemHolder.txtQnty.Text = item.CONF_QUANTITY.ToString();
            cartItemHolder.txtAllocQnty.Text = item.ALLOCATED_QTY.ToString();
            cartItemHolder.txtUnit.Text = item.UNIT;
            cartItemHolder.txtUnit1.Text = item.UNIT;

            // The checks run in order, so equality wins first. For confirmed 5: allocated 5 gives
            // green, allocated 0 gives red no-stock, allocated 3 gives orange low, and allocated 7
            // falls through to purple. Both quantities at 0 count as equal, not as no stock.
            if (item.CONF_QUANTITY.Equals(item.ALLOCATED_QTY))
            {
                cartItemHolder.imgConfQnty.SetImageResource(Resource.Drawable.ConfiramationSelection_Equal);
                cartItemHolder.txtAllocQnty.SetTextColor(Colors.green_color.ToAndroid());
            }
            else if (item.ALLOCATED_QTY.Equals(0))
            {
                cartItemHolder.imgConfQnty.SetImageResource(Resource.Drawable.ConfiramationSelection_nostock);
                cartItemHolder.txtAllocQnty.SetTextColor(global::Android.Graphics.Color.Red);
            }
            else if (item.CONF_QUANTITY > item.ALLOCATED_QTY)
            {
                cartItemHolder.imgConfQnty.SetImageResource(Resource.Drawable.ConfiramationSelection_Low);
                cartItemHolder.txtAllocQnty.SetTextColor(global::Android.Graphics.Color.Orange);
            }
            else
            {
                cartItemHolder.imgConfQnty.SetImageResource(Resource.Drawable.ConfiramationSelection);
                cartItemHolder.txtAllocQnty.SetTextColor(global::Android.Graphics.Color.Purple);
            }



            return row;
        }
        /// <summary>
        /// The holder derives from Java.Lang.Object because Android's View.Tag only accepts Java
        /// objects.
        /// </summary>
        class CartItemHolder : Java.Lang.Object
        {
            public TextView txtSkuCode;
            public TextView txtSkuDes;
            public TextView txtQnty;
            public TextView txtAllocQnty;
            public TextView txtUnit;
            public TextView txtUnit1;
            public ImageView imgConfQnty;
        }
    }
}
