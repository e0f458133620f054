/*
 * Binds a list of cart items to rows of an Android list, each row showing SKU code, description,
 * confirmed quantity and unit, plus a button that adds the item to the cart again. Rows are
 * recycled: a holder of child views is kept in each row's Tag, and the button's Tag is reset to
 * the row's position on every bind. On click, the handler makes sure a cart ID is stored in
 * Values.Cart_ID, fetching or creating one through OCCServices. It then saves the item to the
 * local database, sends an "ADD" update to the server and shows a toast.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenviLix.Models;
using FenviLix.Services;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix.Droid
{
	public class HistoryListAdapter : BaseAdapter
	{
		List<CartItem> mlist;
		Activity _context;
        DatabaseService db;

        public HistoryListAdapter(Activity _context, List<CartItem> mlist)
		{
            this._context = _context;
            this.mlist = mlist;
            db = new DatabaseService();
		}

		/// <summary>
		/// Returns the position itself as a Java object, not the CartItem; use GetItemAtPosition to
		/// get the item.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
			CartItem item = mlist[position];
            
            View view = convertView;
            // This new holder is discarded and replaced by the stored one when convertView is
            // reused.
            HistoryHolder holder = new HistoryHolder();

            if (view == null)
            {
                view = LayoutInflater.From(_context).Inflate(Resource.Layout.lay_history_list, parent, false);
                holder.txtSkuCode = (TextView)view.FindViewById(Resource.Id.txt_cart_sku_code);
                holder.txtSkuDesc = (TextView)view.FindViewById(Resource.Id.txt_cart_sku_desc);
                holder.txtQty = (TextView)view.FindViewById(Resource.Id.txt_cart_qty);
                holder.txtUnit = (TextView)view.FindViewById(Resource.Id.txt_cart_unit);
                holder.btnAddtoCart = (Button)view.FindViewById(Resource.Id.btnAddtoCart);

                // The handler is attached only once per inflated view and stays on recycled rows,
                // so it reads the position from the button's Tag at click time.
                holder.btnAddtoCart.Click += async delegate {
                    
                    // A null or empty ID triggers a lookup, and the result is kept for later
                    // clicks. This result can be "0" when cart creation fails.
                    if (Values.Cart_ID == "" || Values.Cart_ID == null)
                    {
                        Values.Cart_ID = await GetCartID();
                    }

                    int position_for_item = (int)holder.btnAddtoCart.Tag;
                    CartItem itemAtPosition_for_item = GetItemAtPosition(position_for_item);
                    db.AddToCart(itemAtPosition_for_item);

                    // The payload sets the unit to "PCS", copies QUANTITY into CONF_QUANTITY and
                    // timestamps the item with the current time.
                    List<CartItem> uloads = new List<CartItem>() {
                                new CartItem() {
                                    SKU_CODE = itemAtPosition_for_item.SKU_CODE,
                                    SKU_DESC = itemAtPosition_for_item.SKU_DESC,
                                    UNIT = "PCS",
                                    QUANTITY = itemAtPosition_for_item.QUANTITY,
                                    CONF_QUANTITY = itemAtPosition_for_item.QUANTITY,
                                    CONVERSION = itemAtPosition_for_item.CONVERSION,
                                    Amount = itemAtPosition_for_item.Amount,
                                    Date = DateTime.Now,
                                    Action = "ADD"
                                }
                            };
                    await OCCServices.updateCart(uloads);
                    DialogService.Toast("Added to cart...", 1000);
                };

                view.Tag = holder;
            }
            else
                holder = view.Tag as HistoryHolder;

            // This must run on every bind so the handler sees the current row. For example, a view
            // first shown at position 0 and then reused for position 7 adds item 7.
            holder.btnAddtoCart.Tag = position;

            holder.txtSkuCode.Text = item.SKU_CODE;
            holder.txtSkuDesc.Text = item.SKU_DESC;
            holder.txtQty.Text = item.CONF_QUANTITY.ToString();
            holder.txtUnit.Text = item.UNIT;
            
            return view;
        }

        /// <summary>
        /// Returns the existing cart ID if there is one. Otherwise it returns the code of a newly
        /// created cart, or "0" when creation returns null.
        /// </summary>
        private async Task<string> GetCartID()
        {
            string cartID = await OCCServices.getCartID();
            if (cartID == null)
            {
                CreateCartData newCart = await OCCServices.createCart();
                if (newCart == null)
                    return "0";
                else
                    return newCart.code;
            }
            else
                return cartID;

        }


        public override int Count
        {
            get
            {
				// Any exception, such as from a null list, is reported as zero rows.
				try
				{
					return mlist.Count;
				}
				catch (System.Exception)
				{
					return 0;
				}
            }
        }

        public CartItem GetItemAtPosition(int position)
        {
            return mlist[position];
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class HistoryHolder : Java.Lang.Object
        {
            public TextView txtSkuCode, txtSkuDesc, txtQty, txtUnit;
            public Button btnAddtoCart;
        }
    }
}
