/*
 * Shows a list of packs where each row lets the user change a quantity with minus, plus or a typed
 * value, then checks stock for it. GetView builds a row and attaches its three click handlers once
 * per inflated view; every bind rewrites each control's Tag with the current position, and the
 * handlers read that Tag to find their pack and dictPack entry. A quantity of zero or more is
 * written both to dictPack, keyed by position, and to the Pack in the list. When the device is
 * online and the quantity is not "0", the SKU text, DealerInfo.stpPlant and the quantity go to
 * OCCServices.getStockStatus, whose result chooses the green, amber or red stock icon.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Droid.Adapters
{
    class PackListPSOAdapter : BaseAdapter<Pack>
    {
        /// <summary>
        /// packs is list of Pack objects
        /// </summary>
        List<Pack> packs;
        /// <summary>
        /// True while some row's quantity box is open for typing; shared by every row, so a second
        /// row cannot open its box until the open row commits or is recycled for another pack.
        /// </summary>
        bool flag;
        /// <summary>
        /// Latest accepted quantity per row position; a negative result removes the entry instead
        /// of storing it.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        /// <summary>
        /// Instantiate the adapter with the list of packs
        /// </summary>
        /// <param name="packs">List of Pack item</param>
        public PackListPSOAdapter(List<Pack> packs) : base()
        {
            this.packs = packs;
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
            PackListPSOAdapterViewHolder holder;
            // The plus handler created below captures this pack, so it keeps the pack of the
            // position this view was first built for, while its index comes from the Tag.
            Pack pack = packs[position];


            // A null convertView means a fresh row: widgets are looked up and handlers attached
            // here once, and later binds reuse them through Tag.
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.pack_list_item_unification_checkout, parent, false);
                holder = new PackListPSOAdapterViewHolder();
                holder.txtPackSize = view.FindViewById<TextView>(Resource.Id.text_pack_size);
                holder.edtQuantitiy = view.FindViewById<EditText>(Resource.Id.edit_pack_quantitiy);
                holder.imgStock = view.FindViewById<ImageView>(Resource.Id.img_stock_status);
                holder.btnMinus = view.FindViewById<ImageButton>(Resource.Id.btnMinus);
                holder.btnPlus = view.FindViewById<ImageButton>(Resource.Id.btnPlus);
                holder.btnEdit = view.FindViewById<ImageButton>(Resource.Id.txt_edit);
                holder.txtSKUID = view.FindViewById<TextView>(Resource.Id.SKUID);
                holder.txtAmount = view.FindViewById<TextView>(Resource.Id.text_pack_amount);
                holder.imgProduct = view.FindViewById<ImageView>(Resource.Id.img_product);
                holder.edtRebate = view.FindViewById<EditText>(Resource.Id.edit_rebate);

                holder.txtPackSize.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
                holder.edtQuantitiy.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());

                // The first tap opens the box: it enables the box, swaps the icon to a tick, sets
                // the shared flag and moves focus there.
                holder.btnEdit.Click += new EventHandler(async (object sender, EventArgs e) =>
                {
                    if (flag == false)
                    {
                        holder.edtQuantitiy.Enabled = true;
                        holder.btnEdit.SetImageResource(Resource.Drawable.green_tick);
                        flag = true;
                        holder.edtQuantitiy.RequestFocus();
                    }
                    // Only the open row commits; while one is open, edit taps on other rows do
                    // nothing.
                    else if (holder.edtQuantitiy.Enabled)
                    {
                        // The row's current position, taken from the Tag written in the latest
                        // bind.
                        int i = (int)holder.btnEdit.Tag;
                        // Empty text returns with the box still open and flag still set, so the
                        // user can type again and tap once more.
                        if (holder.edtQuantitiy.Text == "")
                        {
                            return;
                        }
                        // Text that is not a number, such as "abc" or a lone "-", is ignored
                        // like empty text.
                        double quantity;
                        if (!double.TryParse(holder.edtQuantitiy.Text, out quantity))
                        {
                            return;
                        }

                        // A zero or positive value is stored and echoed back in its parsed form,
                        // e.g. "007" becomes "7" and "2.50" becomes "2.5"; a negative value only
                        // drops the dictPack entry and leaves both the text and Pack.QUANTITY as
                        // they were.
                        if (quantity >= 0)
                        {
                            if (!dictPack.ContainsKey(i))
                            {
                                dictPack.Add(i, quantity);
                            }
                            else
                            {
                                dictPack[i] = quantity;
                            }
                            holder.edtQuantitiy.Text = quantity.ToString();

                            packs[i].QUANTITY = quantity;
                        }
                        else
                        {
                            dictPack.Remove(i);
                        }
                        // The box closes for negative values too, so any value that parsed ends
                        // the edit.
                        holder.edtQuantitiy.Enabled = false;
                        holder.btnEdit.SetImageResource(Resource.Drawable.edit);
                        flag = false;

                        // Offline, the new quantity is already saved locally; only the stock check
                        // is skipped.
                        if (!ConnectivityService.IsConnected)
                        {
                            DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                            return;
                        }
                        // A quantity shown as exactly "0" needs no stock check, so the icon is
                        // hidden.
                        if (holder.edtQuantitiy.Text == "0")
                        {
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            return;
                        }

                        // The loading dialog appears only after the early returns above, so those
                        // paths never have to hide it.
                        DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);

                        // The request sends the text of the SKU field, which GetView fills
                        // according to DealerInfo.OrderType, together with the quantity text just
                        // written.
                        var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);
                        // A null reply or a status other than true hides the icon, so no colour
                        // from an earlier check stays on screen.
                        if (stockStatus == null || stockStatus.status != true)
                        {
                            DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            DialogService.HideLoading();
                            return;
                        }
                        // Only "green", "amber" and "red" change the icon; any other result leaves
                        // it as it was, and the loading dialog is still hidden below.
                        if (stockStatus.result == "green")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.green);
                            DialogService.HideLoading();
                        }
                        else if (stockStatus.result == "amber")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.amber);
                            DialogService.HideLoading();
                        }
                        else if (stockStatus.result == "red")
                        {
                            holder.imgStock.Visibility = ViewStates.Visible;
                            holder.imgStock.SetImageResource(Resource.Drawable.red);
                            DialogService.HideLoading();
                        }
                        DialogService.HideLoading();
                        DialogService.HideLoading();
                    }
                });

                // Minus lowers the quantity by one: from "1" it becomes 0, is stored, shown as "0"
                // and the icon is hidden; from "0" it would reach -1, so the entry is removed, the
                // text stays "0" and the icon is hidden again.
                holder.btnMinus.Click += new EventHandler(async (object sender, EventArgs e) =>
                {
                    int i = (int)holder.btnMinus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                    {
                        return;
                    }

                    // Starts from the text shown rather than from Pack.QUANTITY, so a value typed
                    // into an open box but not yet committed is what gets decremented.
                    double quantity = double.Parse(holder.edtQuantitiy.Text);
                    quantity--;
                    if (quantity >= 0)
                    {
                        if (!dictPack.ContainsKey(i))
                        {
                            dictPack.Add(i, quantity);
                        }
                        else
                        {
                            dictPack[i] = quantity;
                        }
                        holder.edtQuantitiy.Text = quantity.ToString();
                        packs[i].QUANTITY = quantity;
                    }
                    else
                    {
                        dictPack.Remove(i);
                    }
                    // The same connectivity and zero checks as in the edit handler follow, in the
                    // same order, before the stock request.
                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }
                    if (holder.edtQuantitiy.Text == "0")
                    {
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        return;
                    }

                    DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                    var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);
                    if (stockStatus == null || stockStatus.status != true)
                    {
                        DialogService.Toast(Strings.STOCK_ERROR_MSG, 2000);
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        DialogService.HideLoading();
                        return;
                    }
                    if (stockStatus.result == "green")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.green);
                        DialogService.HideLoading();
                    }
                    else if (stockStatus.result == "amber")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.amber);
                        DialogService.HideLoading();
                    }
                    else if (stockStatus.result == "red")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.red);
                        DialogService.HideLoading();
                    }
                    DialogService.HideLoading();
                    DialogService.HideLoading();
                });

                // Plus raises the quantity by one, e.g. "2" becomes 3, stored under the row's
                // position and shown as "3".
                holder.btnPlus.Click += new EventHandler(async (object sender, EventArgs e) =>
                {
                    int index = (int)holder.btnPlus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                    {
                        return;
                    }
                    // Fills a missing CONVERSION with "1" on the pack captured when this view was
                    // inflated, not on packs[index].
                    if (pack.CONVERSION == null)
                    {
                        pack.CONVERSION = "1";
                    }
                    double quantity = double.Parse(holder.edtQuantitiy.Text);
                    quantity++;
                    // After adding one, only a starting value below 0 fails this test; e.g. "-1"
                    // becomes 0, which removes the entry and leaves the text as "-1".
                    if (quantity > 0)
                    {
                        if (!dictPack.ContainsKey(index))
                        {
                            dictPack.Add(index, quantity);
                        }
                        else
                        {
                            dictPack[index] = quantity;
                        }
                        holder.edtQuantitiy.Text = quantity.ToString();
                        packs[index].QUANTITY = quantity;
                    }
                    else
                    {
                        dictPack.Remove(index);
                    }

                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }
                    if (holder.edtQuantitiy.Text == "0")
                    {
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        return;
                    }

                    DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                    var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);
                    if (stockStatus == null || stockStatus.status != true)
                    {
                        DialogService.Toast("Cannot fetch stock status now.Please try again later.", 2000);
                        holder.imgStock.Visibility = ViewStates.Invisible;
                        DialogService.HideLoading();
                        return;
                    }
                    if (stockStatus.result == "green")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.green);
                        DialogService.HideLoading();
                    }
                    else if (stockStatus.result == "amber")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.amber);
                        DialogService.HideLoading();
                    }
                    else if (stockStatus.result == "red")
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.red);
                        DialogService.HideLoading();
                    }
                    DialogService.HideLoading();
                    DialogService.HideLoading();
                });


                // Storing the holder on the view lets a recycled row skip the lookups and keep the
                // handlers already attached.
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as PackListPSOAdapterViewHolder;
            }
            // A row recycled for another pack drops the stock colour and any open edit of the
            // previous pack.
            if (holder.btnMinus.Tag != null && (int)holder.btnMinus.Tag != position)
            {
                holder.imgStock.Visibility = ViewStates.Invisible;
                if (holder.edtQuantitiy.Enabled)
                {
                    holder.edtQuantitiy.Enabled = false;
                    holder.btnEdit.SetImageResource(Resource.Drawable.edit);
                    flag = false;
                }
            }
            // These writes must come after the check above, which reads btnMinus.Tag as the
            // position the row showed last; the handlers read the new values to reach the right
            // pack.
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.btnEdit.Tag = position;
            holder.txtSKUID.Tag = position;
            holder.edtQuantitiy.Tag = position;
            holder.txtPackSize.Text = pack.PACKALIAS;
            // The box shows Pack.QUANTITY, so committed values survive scrolling, while text typed
            // but not committed is replaced on rebind.
            holder.edtQuantitiy.Text = pack.QUANTITY.ToString();
            // Only "R", "SS" and "DS" set the SKU text; for any other order type the field is not
            // written on this bind.
            if (DealerInfo.OrderType == "R")
            {
                holder.txtSKUID.Text = pack.SKUID;
            }
            if (DealerInfo.OrderType == "SS")
            {
                // For these types the SKU is the product code, base shade and pack code joined
                // with no separator.
                holder.txtSKUID.Text = pack.PRODUCTCODE + pack.BASESHADE + pack.PACKCODE;
            }
            if (DealerInfo.OrderType == "DS")
            {
                holder.txtSKUID.Text = pack.PRODUCTCODE + pack.BASESHADE + pack.PACKCODE;
            }
            // The rebate box shows rebateAmt as text when that text is not blank, and is emptied
            // otherwise.
            if (!string.IsNullOrWhiteSpace(pack.rebateAmt.ToString()))
            {
                try
                {
                    holder.edtRebate.Text = pack.rebateAmt.ToString();
                }
                catch (Exception)
                {
                    holder.edtRebate.Text = "";
                }
            }
            else
            {
                try
                {
                    holder.edtRebate.Text = "";
                }
                catch (Exception)
                {
                    holder.edtRebate.Text = "";
                }
            }
            return view;
        }

        private void EdtQuantitiy_FocusChange(object sender, View.FocusChangeEventArgs e)
        {

        }

        /// <summary>
        /// Returns number of Pack item
        /// </summary>
        public override int Count
        {
            get
            {
                // A null packs list is caught and reported as zero rows.
                try
                {
                    return packs.Count;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Pack item at specified index
        /// </summary>
        /// <param name="index">Index of Pack item</param>
        public override Pack this[int index]
        {
            get { return packs[index]; }
        }
    }

    /// <summary>
    /// Caches a row's widgets; the Tags on its buttons carry the row position that the click
    /// handlers read.
    /// </summary>
    class PackListPSOAdapterViewHolder : Java.Lang.Object
    {
        //Your adapter views to re-use
        public TextView txtPackSize;
        public EditText edtQuantitiy;
        public ImageButton btnMinus;
        public ImageButton btnPlus;
        public ImageButton btnEdit;
        public TextView txtSKUID;
        public TextView txtAmount;
        public ImageView imgProduct;
        public ImageView imgStock;
        public EditText edtRebate;
    }
}
