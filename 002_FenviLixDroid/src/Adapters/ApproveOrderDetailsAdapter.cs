/*
 * Shows a mutable list of order lines in a ListView for approval and lets the user lower, raise,
 * type in or delete each line's quantity. GetView inflates and wires a row only once, and then on
 * every bind it writes the row position into each control's Tag. The click handlers read that Tag
 * when they run, so a recycled row acts on whatever line it shows at that moment. Every change
 * goes straight into the caller's list, which the adapter holds by reference. Deletes and commits
 * then ask the ListView's adapter to redraw the rows from that list.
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
    class ApproveOrderDetailsAdapter : BaseAdapter<ProdInfo_OrderInfo>
    {
        /// <summary>
        /// This is the same list object the caller passed in, not a copy, so removals and quantity
        /// changes made here are visible to the caller.
        /// </summary>
        List<ProdInfo_OrderInfo> cartItems;
        Context context;
        DatabaseService db;
        ListView lst;

        /// <summary>
        /// True while one row's quantity box is unlocked for editing; a single flag serves every
        /// row.
        /// </summary>
        bool flag;
        bool stock_flag;
        /// <summary>
        /// Maps a row position to the last quantity the plus, minus or edit buttons set on it.
        /// Entries are dropped when a step goes out of range, when a commit finishes, or when the
        /// minus button removes a line.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        string skuCode = "";

        public ApproveOrderDetailsAdapter(Context context, ListView lst,List<ProdInfo_OrderInfo> cartItems) : base()
        {
            this.context = context;
            this.cartItems = cartItems;
            this.lst = lst;
        }

        /// <summary>
        /// Returns the position converted to a Java object rather than the order line; use the
        /// indexer to get the line itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            // The row id is the position, so the ids of later rows shift by one when a line above
            // them is removed.
            return position;
        }

        /// <summary>
        /// Android passes a recycled convertView when it has one, so handlers are attached only
        /// once per inflated row. Everything that depends on the position is set after the if/else,
        /// on every call.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            ApproveOrderDetailsAdapterViewHolder holder;
            var product = cartItems[position];
            if (view == null)
            {
                var inflator = LayoutInflater.From(parent.Context);
                view = inflator.Inflate(Resource.Layout.layout_approveorder_view, parent, false);

                holder = new ApproveOrderDetailsAdapterViewHolder();
                holder.txtOrderType = view.FindViewById<TextView>(Resource.Id.txtOrderType);
                holder.txtSkuCode = view.FindViewById<TextView>(Resource.Id.txtSkuCode);
                holder.txtSkuDes = view.FindViewById<TextView>(Resource.Id.txtSkuDes);
                holder.txtquantity = view.FindViewById<TextView>(Resource.Id.txtquantity);
                holder.edtConfQnty = view.FindViewById<EditText>(Resource.Id.edtConfQnty);
                holder.edtNetPrice = view.FindViewById<EditText>(Resource.Id.edtNetPrice);

                holder.btnMinus = (ImageButton)view.FindViewById(Resource.Id.btnMinus);
                holder.btnPlus = (ImageButton)view.FindViewById(Resource.Id.btnPlus);
                holder.btnEdit = (ImageButton)view.FindViewById(Resource.Id.btnEdit);
                holder.btnDelete = (ImageButton)view.FindViewById(Resource.Id.btnDelete);

                // Reads the position from the button Tag set at the last bind, so it removes the
                // line the row shows now. An empty quantity box cancels the delete before any
                // prompt appears.
                holder.btnDelete.Click += async (sender, e) =>
                {
                    int pos = (int)holder.btnDelete.Tag;
                    if (holder.edtConfQnty.Text == "")
                    {
                        return;
                    }
                    // Awaits a yes/no dialog on the Xamarin.Forms main page; the handler yields to
                    // the UI loop while the dialog is open.
                    bool result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Do you want to remove product?", "Yes", "No");
                    if (result)
                    {
                        // Sets itemDelvBlock to "21" on the line object before removing that
                        // object from the shared list. Any other reference to the object keeps the
                        // mark.
                        cartItems[pos].itemDelvBlock = "21";
                        // Removing a line shifts every later line down one position. The redraw
                        // that follows rebinds the rows so their Tags match the new positions.
                        cartItems.Remove(cartItems[pos]);
                       
                        ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();



                    }
                };
                // Lowers the quantity by one. Both boxes must hold whole numbers, because
                // Convert.ToInt32 throws FormatException on text such as "2.5".
                holder.btnMinus.Click += async (sender, e) =>
                {
                   
                    int pos = (int)holder.btnMinus.Tag;
                    if (holder.edtConfQnty.Text == "")
                    {
                        return;
                    }
                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                    int qtyint = Convert.ToInt32(holder.edtConfQnty.Text);

                    // txtquantity holds the quantity as last bound from the model; it is used
                    // below to restore that value if the line is removed.
                    int quantity = Convert.ToInt32(holder.txtquantity.Text);
                    
                    qtyint--;
                    // Example: if the box shows 1, qtyint becomes 0, the model is set to "0" and
                    // the removal prompt appears. If the box shows 0, qtyint is -1 and only the
                    // dictPack entry is dropped, leaving box and model unchanged.
                    if (qtyint >= 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, qtyint);
                        }
                        else
                        {
                            dictPack[pos] = qtyint;
                        }
                        holder.edtConfQnty.Text = qtyint.ToString();
                        cartItems[pos].quantity = qtyint.ToString();
                        if (qtyint == 0)
                        {
                            bool result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Do you want to remove product?", "Yes", "No");
                            if (result)
                            {
                                // Before removal the line gets back its bound quantity, so the
                                // object leaving the list does not carry "0".
                                cartItems[pos].quantity = quantity.ToString();
                                cartItems[pos].itemDelvBlock = "21";
                                cartItems.Remove(cartItems[pos]);
                                dictPack.Remove(pos);
                                ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();
                            }
                            else
                            {
                                // Declining the removal sets the quantity to 1, the lowest value a
                                // kept line can get from this button.
                                holder.edtConfQnty.Text = "1";
                                cartItems[pos].quantity = "1";
                            }
                        }
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }
                };

                // Two-step edit: the first tap unlocks the quantity box, the second commits it.
                // flag is shared by the whole adapter, so only one row can be in edit mode at a
                // time; while it is open, taps on other rows' edit buttons do nothing.
                holder.btnEdit.Click += async (sender, e) =>
                {
                   
                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                    if (!flag)
                    {
                        holder.edtConfQnty.Enabled = true;
                        holder.edtConfQnty.RequestFocus();
                        holder.btnEdit.SetImageResource(Resource.Drawable.check);
                        flag = true;
                    }
                    else if (holder.edtConfQnty.Enabled)
                    {
                        // This is the commit step, reached only by the row whose box is enabled;
                        // the position comes from the quantity box Tag.
                        int pos = (int)holder.edtConfQnty.Tag;
                        if (holder.edtConfQnty.Text == "")
                        {
                            return;
                        }

                        // Only whole numbers are accepted. A negative entry such as "-2" is not
                        // stored: the model gets the bound quantity back instead.
                        int quantity = Convert.ToInt32(holder.edtConfQnty.Text);

                        int orignalQ = Convert.ToInt32(holder.txtquantity.Text);
                        if (quantity >= 0)
                        {
                            if (!dictPack.ContainsKey(pos))
                            {
                                dictPack.Add(pos, quantity);
                            }
                            else
                            {
                                dictPack[pos] = quantity;
                            }
                            holder.edtConfQnty.Text = quantity.ToString();
                            cartItems[pos].quantity = quantity.ToString();
                        }
                        else
                        {
                            cartItems[pos].quantity = orignalQ.ToString();
                        }
                        // After a commit the line stays in the list with its new quantity.
                        dictPack.Remove(pos);
                        // Locking the box and clearing flag lets any row open an edit again. The
                        // redraw then refreshes every visible box from the updated model.
                        holder.edtConfQnty.Enabled = false;
                        holder.btnEdit.SetImageResource(Resource.Drawable.pencil);
                        ((BaseAdapter)lst.Adapter).NotifyDataSetChanged();
                        flag = false;
                    }

                };

                // Raises the quantity by one and writes it into the model at once, with no redraw,
                // because the box is updated directly. Example: "4" becomes 5; only a box at "-1"
                // or lower falls into the else branch.
                holder.btnPlus.Click += async (sender, e) =>
                {
                   
                    int pos = (int)holder.btnPlus.Tag;
                    if (holder.edtConfQnty.Text == "")
                    {
                        return;
                    }
                    int qtyInt = Convert.ToInt32(holder.edtConfQnty.Text);
                    
                    skuCode = holder.txtSkuCode.Text;
                    stock_flag = true;
                    qtyInt++;
                    if (qtyInt > 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, qtyInt);
                        }
                        else
                        {
                            dictPack[pos] = qtyInt;
                        }
                        holder.edtConfQnty.Text = qtyInt.ToString();
                        cartItems[pos].quantity = qtyInt.ToString();
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }

                };
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as ApproveOrderDetailsAdapterViewHolder;


            }
            // Positions are refreshed on every bind because a recycled row may now show a
            // different line, and every click handler depends on these Tags.
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.btnEdit.Tag = position;
            holder.edtConfQnty.Tag = position;
            holder.txtquantity.Tag = position;
            holder.txtOrderType.Text = product.orderType;
            holder.txtSkuCode.Text = product.materialCode;
            holder.btnDelete.Tag = position;

            // The description source depends on the order type: "R" uses materialDesc, while "SS"
            // and "DS" use skuDescription. Any other type leaves the text a recycled row last
            // showed.
            if (product.orderType == "R")
            {
                holder.txtSkuDes.Text = product.materialDesc;
            }
            else if (product.orderType == "SS" || product.orderType == "DS")
            {
                holder.txtSkuDes.Text = product.skuDescription;
            }

            holder.edtNetPrice.Text = product.netPrice;
            try
            {
                // The quantity is shown without its fraction: "3.75" is parsed with the invariant
                // culture and truncated to 3 in both boxes. The model string itself is not changed
                // here.
                decimal aDecimal = Convert.ToDecimal(product.quantity, System.Globalization.CultureInfo.InvariantCulture);
                decimal flooredDecimal = decimal.Truncate(aDecimal);
                holder.edtConfQnty.Text = flooredDecimal.ToString();
                holder.txtquantity.Text = flooredDecimal.ToString();
            }
            catch (Exception e)
            {
                // Text that is not a number, such as an empty string, makes Convert.ToDecimal
                // throw, so the raw string is shown instead.
                holder.edtConfQnty.Text = product.quantity.ToString();
                holder.txtquantity.Text = product.quantity.ToString();
            }

            return view;
        }

        /// <summary>
        /// A null list makes cartItems.Count throw NullReferenceException, which this turns into
        /// zero rows.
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
        /// Unlike GetItem, this returns the order line itself; a position outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override ProdInfo_OrderInfo this[int position]
        {
            get
            {
                return cartItems[position];
            }
        }
    }
    /// <summary>
    /// Caches a row's controls so FindViewById runs only when the row is inflated. It derives from
    /// Java.Lang.Object because View.Tag stores Java objects.
    /// </summary>
    class ApproveOrderDetailsAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtSkuCode;
        public TextView txtSkuDes;
        public TextView txtOrderType;
        public TextView txtquantity;
        public EditText edtConfQnty;
        public EditText edtNetPrice;
        public ImageButton btnMinus;
        public ImageButton btnPlus;
        public ImageButton btnEdit;
        public ImageButton btnDelete;
    }
}
