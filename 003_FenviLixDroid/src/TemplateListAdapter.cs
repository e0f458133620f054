/*
 * Shows the items of a saved template as rows with SKU code, description and quantity, plus a
 * marker for items whose Parent is the history tag. Row views are inflated once and recycled, and
 * the delete button's Tag is restamped with the position on every bind. A delete click removes the
 * item from the server template, the local database and the in-memory list, then refreshes the
 * ListView. When dictPack has an entry for a position, it overrides the quantity shown.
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
    public class TemplateListAdapter : BaseAdapter<CartItem>
    {
        /// <summary>
        /// The caller's list itself, so deletions here also change the list the caller holds.
        /// </summary>
        private List<CartItem> cartItems;
        private List<CartItem> updatedCarts;
        private Context context;
        DatabaseService db;
        ListView lst;
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        string templateID;
        public TemplateListAdapter(Context context,ListView lst, List<CartItem> cartItems, string templateID)
        {
            this.context = context;

            this.cartItems = cartItems;
            this.lst = lst;
            updatedCarts = cartItems;
            this.templateID = templateID;
            // A DatabaseService is created per adapter and used only for row deletions.
            this.db = new DatabaseService();
            

        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TemplateItemHolder holder;
            View row = convertView;
            var item = cartItems[position];

            if (row == null)
            {
                
                row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.template_item, parent, false);
                holder = new TemplateItemHolder();
                holder.txtSkuCode = row.FindViewById<TextView>(Resource.Id.txt_Skucode);
                holder.txtSkuDes = row.FindViewById<TextView>(Resource.Id.txt_Skudescription);
                holder.edtConfQnty = row.FindViewById<EditText>(Resource.Id.edt_pack);
                holder.btnDelete = row.FindViewById<ImageView>(Resource.Id.btn_Delete);
                holder.imgHistory = row.FindViewById<ImageView>(Resource.Id.img_history);

                // Reads the position at click time from the button's Tag. The server call starts
                // without being awaited, then the database and the list drop the item before the
                // view refreshes.
                holder.btnDelete.Click += (sender, e) =>
                {
                    int tag3 = (int)holder.btnDelete.Tag;

                    CartItem item1 = cartItems[tag3];

                    UpdateLineItems(item1, "REMOVE");
                    // Uses the item from the list before it is removed from the list.
                    this.db.RemoveFromCart(cartItems[tag3]);
                    cartItems.Remove(cartItems[tag3]);
                    ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();
                };

                row.Tag = holder;
            }
            else
            {
                holder = row.Tag as TemplateItemHolder;
            }

            holder.btnDelete.Tag = (position);

            holder.txtSkuCode.Text = item.SKU_CODE;
            holder.txtSkuDes.Text = item.SKU_DESC;
            
            holder.edtConfQnty.Text = ((item.CONF_QUANTITY)).ToString();
            // A stored override wins over the model quantity for this position.
            if (dictPack.ContainsKey(position))
            {
                holder.edtConfQnty.Text = dictPack[position].ToString();
            }
            else
            {
                holder.edtConfQnty.Text = (item.CONF_QUANTITY).ToString();
            }

            // Gone, unlike Invisible, also frees the marker's space in the row.
            if (item.Parent == Strings.HISTORY_TAG)
            {
                holder.imgHistory.Visibility = ViewStates.Visible;
            } else
            {
                holder.imgHistory.Visibility = ViewStates.Gone;
            }

            return row;
        }

        /// <summary>
        /// Sends the template id and the item's SKU to deleteItemFromTemplate, and the loader is
        /// hidden whether the call succeeds or fails.
        /// </summary>
        private async void UpdateLineItems(CartItem item, string action)
        {
            DialogService.ShowLoading("Updating Cart....");
            try
            {
                var result = await OCCServices.deleteItemFromTemplate(templateID, item.SKU_CODE);
            }
            catch (Exception e)
            {
                DialogService.HideLoading();
            }
            DialogService.HideLoading();
        }
        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class TemplateItemHolder : Java.Lang.Object
        {
            public TextView txtSkuCode;
            public TextView txtSkuDes;
            public TextView txtQnty;
            
            public EditText edtConfQnty;
            public ImageView btnDelete;
            public ImageView imgHistory;
        }


        /// <summary>
        /// A null list reports as empty, so the ListView shows no rows.
        /// </summary>
        public override int Count
        {
            get
            {
                if (cartItems == null)
                {
                    return 0;
                }
                else
                {
                    return cartItems.Count;
                }



            }
        }

        public override CartItem this[int position]
        {
            get
            {
                return cartItems[position];
            }
        }
    }
}
