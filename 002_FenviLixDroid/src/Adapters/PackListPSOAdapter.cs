/*
 * Lists packs with a quantity for each one. The user can step that quantity with plus and minus,
 * or type it after unlocking the box, and then a stock check runs. Each change is written into the
 * matching Pack in the caller's list. Then, if the device is online and the quantity text is not
 * "0", the row's SKU text, the dealer's plant and the quantity text go to
 * OCCServices.getStockStatus, and the reply is shown as a green, amber or red stock icon. Handlers
 * are attached once per inflated row and read the row position from Tags refreshed on every bind.
 * A loading dialog covers each stock request.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using FenviLix.Droid.Adapters;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using FenviLix.Models;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using View = Android.Views.View;
using ImageButton = Android.Widget.ImageButton;

namespace FenviLix.Droid.Adapters
{
    class PackListPSOAdapter : BaseAdapter<Pack>
    {
        /// <summary>
        /// The caller's list, held by reference, so quantity changes written here are visible to
        /// the caller.
        /// </summary>
        List<Pack> packs;
        /// <summary>
        /// True while one row's quantity box is unlocked; a single flag serves all rows.
        /// </summary>
        bool flag;
        /// <summary>
        /// Maps a row position to the last quantity a button set. An entry is dropped when the edit
        /// value is negative, when a step down goes below zero, or when a step up does not reach
        /// above zero.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();

        public PackListPSOAdapter(List<Pack> packs)
        {
            this.packs = packs;
        }

        /// <summary>
        /// The row id is the position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A row is inflated and wired only when Android passes no convertView. Later calls reuse
        /// it and only rebind the data and Tags.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            PackListPSOAdapterViewHolder holder;
            Pack pack = packs[position];
            if (view == null)
            {
                var inflator = LayoutInflater.From(parent.Context);
                view = inflator.Inflate(Resource.Layout.item_listpack, parent, false);
                holder = new PackListPSOAdapterViewHolder();
                holder.txtPackSize = view.FindViewById<TextView>(Resource.Id.txtPackSize);
                holder.edtQuantitiy = view.FindViewById<EditText>(Resource.Id.edtQuantitiy);
                holder.imgStock = (ImageView)view.FindViewById(Resource.Id.imgStock);
                holder.btnMinus = view.FindViewById<ImageButton>(Resource.Id.btnMinus);
                holder.btnPlus = view.FindViewById<ImageButton>(Resource.Id.btnPlus);
                holder.btnEdit = view.FindViewById<ImageButton>(Resource.Id.btnEdit);
                holder.txtSKUID = (TextView)view.FindViewById(Resource.Id.txtSkuId);
                holder.txtAmount = (TextView)view.FindViewById(Resource.Id.txtAmount);
                holder.imgProduct = (ImageView)view.FindViewById(Resource.Id.imgProduct);
                holder.edtRebate = view.FindViewById<EditText>(Resource.Id.edtRebate);

                // Text colours come from the Xamarin.Forms black, converted to an Android colour.
                holder.txtPackSize.SetTextColor(Color.Black.ToAndroid());
                holder.edtQuantitiy.SetTextColor(Color.Black.ToAndroid());


                // Two-step edit, one row at a time: the first tap unlocks the box, the next tap on
                // the same row commits it; while a row is open, taps on other rows do nothing.
                holder.btnEdit.Click += async (sender, e) =>
                {
                    if (!flag)
                    {
                        holder.edtQuantitiy.Enabled = true;
                        holder.btnEdit.SetImageResource(Resource.Drawable.check);
                        flag = true;
                        holder.edtQuantitiy.RequestFocus();
                    }
                    else if (holder.edtQuantitiy.Enabled)
                    {

                        // The position comes from the edit button Tag set at the last bind.
                        int pos = (int)holder.btnEdit.Tag;
                        if (holder.edtQuantitiy.Text == "")
                        {
                            return;
                        }
                        // double.TryParse follows the current culture, so a decimal separator other
                        // than the device one is rejected and the box stays open.
                        if (!double.TryParse(holder.edtQuantitiy.Text, out double quantity))
                        {
                            return;
                        }
                        // Example: "2.5" is stored as 2.5 in both dictPack and the Pack. "-1"
                        // drops the dictPack entry and leaves the Pack quantity unchanged.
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
                            // Writes back the parsed value's own string form, so "02" becomes "2"
                            // and any zero entry becomes "0".
                            holder.edtQuantitiy.Text = quantity.ToString();
                            packs[pos].QUANTITY = quantity;
                        }
                        else
                        {
                            dictPack.Remove(pos);
                        }
                       
                        // The box is locked and flag cleared before the network check, so the edit
                        // counts as finished even when the stock request is skipped or fails.
                        holder.edtQuantitiy.Enabled = false;
                        holder.btnEdit.SetImageResource(Resource.Drawable.pencil);
                        flag = false;
                        // When offline, the new quantity stays saved; only the stock icon fetch is
                        // skipped.
                        if (!ConnectivityService.IsConnected)
                        {
                            DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                            return;
                        }
                        else
                        {
                            // A quantity of "0" needs no stock check, so the icon is hidden
                            // instead.
                            if (holder.edtQuantitiy.Text == "0")
                            {
                                holder.imgStock.Visibility = ViewStates.Invisible;
                                return;
                            }
                            else
                            {
                                DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                                // Sends the SKU text shown in the row, the plant stored on
                                // DealerInfo and the quantity text. The await returns control to
                                // the UI while the loading dialog is up.
                                var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);

                                // A null reply, or one whose status is false, shows a toast and
                                // hides the icon. When status is true, result picks the icon
                                // colour.
                                if (stockStatus != null && stockStatus.status)
                                {
                                    if (stockStatus.result == "green")
                                    {
                                        holder.imgStock.Visibility = ViewStates.Visible;
                                        holder.imgStock.SetImageResource(Resource.Drawable.starsgreen);
                                        DialogService.HideLoading();
                                    }
                                    else if (stockStatus.result == "amber")
                                    {
                                        holder.imgStock.Visibility = ViewStates.Visible;
                                        holder.imgStock.SetImageResource(Resource.Drawable.starsamber);
                                        DialogService.HideLoading();
                                    }
                                    else if (stockStatus.result == "red")
                                    {
                                        holder.imgStock.Visibility = ViewStates.Visible;
                                        holder.imgStock.SetImageResource(Resource.Drawable.starsred);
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
                            }
                            // Covers a successful reply whose result is none of the three colours:
                            // it sets no icon and would otherwise leave the loading dialog up.
                            DialogService.HideLoading();
                        }
                        DialogService.HideLoading();
                    }
                };

                // Lowers the pack quantity by one using double.Parse, which follows the current
                // culture and throws on text that is not a number. Example: "3" becomes 2 and is
                // saved; "0.5" becomes -0.5, so only the dictPack entry is dropped and the box
                // keeps "0.5".
                holder.btnMinus.Click += async (sender, e) =>
                {
                    int pos = (int)holder.btnMinus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                    {
                        return;
                    }

                    double qtyMin = double.Parse(holder.edtQuantitiy.Text);
                    qtyMin--;
                    if (qtyMin >= 0)
                    {

                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, qtyMin);
                        }
                        else
                        {
                            dictPack[pos] = qtyMin;
                        }
                        holder.edtQuantitiy.Text = qtyMin.ToString();
                        packs[pos].QUANTITY = qtyMin;
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }

                    // The quantity is saved before this check, so being offline only skips the
                    // stock lookup.
                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }
                    else
                    {
                        // Stepping down from "1" gives "0", which hides the icon without sending a
                        // request.
                        if (holder.edtQuantitiy.Text == "0")
                        {
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            return;
                        }
                        else
                        {
                            // ShowLoading comes before the await, and every path after it reaches
                            // a HideLoading call.
                            DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                            var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);

                            if (stockStatus != null && stockStatus.status)
                            {
                                if (stockStatus.result == "green")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsgreen);
                                    DialogService.HideLoading();
                                }
                                else if (stockStatus.result == "amber")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsamber);
                                    DialogService.HideLoading();
                                }
                                else if (stockStatus.result == "red")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsred);
                                    DialogService.HideLoading();
                                }
                            }
                            else
                            {
                                // On a failed lookup this handler shows the STOCK_ERROR_MSG text,
                                // while the edit and plus handlers show a literal message.
                                DialogService.Toast(Strings.STOCK_ERROR_MSG, 2000);
                                holder.imgStock.Visibility = ViewStates.Invisible;
                                DialogService.HideLoading();
                                return;
                            }
                        }
                        DialogService.HideLoading();
                    }
                    DialogService.HideLoading();
                };
                // Raises the pack quantity by one and saves it to the Pack and to dictPack, then
                // runs the same stock lookup as the minus handler.
                holder.btnPlus.Click += async (sender, e) =>
                {

                    int pos = (int)holder.btnPlus.Tag;
                    if (holder.edtQuantitiy.Text == "")
                    {
                        return;
                    }
                    if (pack.CONVERSION == null)
                    {
                        pack.CONVERSION = 1.ToString() + "";

                    }
                    double qtyPlus = double.Parse(holder.edtQuantitiy.Text);
                    qtyPlus++;
                    // Only a starting value of -1 or below gives a result not above zero. That
                    // case drops the dictPack entry and leaves the box unchanged.
                    if (qtyPlus > 0)
                    {
                        if (!dictPack.ContainsKey(pos))
                        {
                            dictPack.Add(pos, qtyPlus);
                        }
                        else
                        {
                            dictPack[pos] = qtyPlus;
                        }
                        holder.edtQuantitiy.Text = qtyPlus.ToString();
                        packs[pos].QUANTITY = qtyPlus;
                    }
                    else
                    {
                        dictPack.Remove(pos);
                    }
                    if (!ConnectivityService.IsConnected)
                    {
                        DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                        return;
                    }
                    else
                    {
                        if (holder.edtQuantitiy.Text == "0")
                        {
                            holder.imgStock.Visibility = ViewStates.Invisible;
                            return;
                        }
                        else
                        {
                            DialogService.ShowLoading(Strings.STOCK_FETCHING_MSG);
                            var stockStatus = await OCCServices.getStockStatus(holder.txtSKUID.Text, DealerInfo.stpPlant, holder.edtQuantitiy.Text);

                            if (stockStatus != null && stockStatus.status)
                            {
                                if (stockStatus.result == "green")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsgreen);
                                    DialogService.HideLoading();
                                }
                                else if (stockStatus.result == "amber")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsamber);
                                    DialogService.HideLoading();
                                }
                                else if (stockStatus.result == "red")
                                {
                                    holder.imgStock.Visibility = ViewStates.Visible;
                                    holder.imgStock.SetImageResource(Resource.Drawable.starsred);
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
                        }
                        DialogService.HideLoading();
                    }

                    DialogService.HideLoading();
                };

                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as PackListPSOAdapterViewHolder;

            }

            // Tags are refreshed on each bind so the handlers act on the pack this row now shows.
            holder.btnMinus.Tag = position;
            holder.btnPlus.Tag = position;
            holder.btnEdit.Tag = position;
            holder.txtSKUID.Tag = position;
            holder.edtQuantitiy.Tag = position;
            holder.txtPackSize.Text = pack.PACKALIAS;
            holder.edtQuantitiy.Text = pack.QUANTITY.ToString();
            // Each bind hides the stock icon, so a result shown earlier disappears when the row is
            // redrawn or recycled.
            holder.imgStock.Visibility = ViewStates.Invisible;


            // The SKU text sent for stock depends on the dealer's order type. "R" shows SKUID as
            // it is. "SS" and "DS" join product code, base shade and pack code, so "P10" + "B2" +
            // "04" gives "P10B204". Other types leave the text a recycled row last showed.
            if(DealerInfo.OrderType=="R")
            {
                holder.txtSKUID.Text = pack.SKUID;
            }
            if (DealerInfo.OrderType == "SS")
            {
                holder.txtSKUID.Text = pack.PRODUCTCODE + pack.BASESHADE + pack.PACKCODE;
            }
            if (DealerInfo.OrderType == "DS")
            {
                holder.txtSKUID.Text = pack.PRODUCTCODE + pack.BASESHADE + pack.PACKCODE;
            }
            // The rebate box shows rebateAmt's string form when that form is not blank, and is
            // cleared otherwise.
            if (!string.IsNullOrWhiteSpace(pack.rebateAmt.ToString()))
            {
                try
                {

                    holder.edtRebate.Text = pack.rebateAmt.ToString();

                }
                catch (Exception e)
                {
                    holder.edtRebate.Text = "";
                }
            }
            else
            {
                try
                {

                    holder.edtRebate.Text ="";

                }
                catch (Exception e)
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
        /// A null list makes Count throw, and this reports that as zero rows.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return packs.Count;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the Pack at the index; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override Pack this[int index]
        {
            get
            {
                return packs[index];
            }
        }


    }
    /// <summary>
    /// Caches a row's controls so lookups happen only when the row is inflated; it derives from
    /// Java.Lang.Object so View.Tag can hold it.
    /// </summary>
    class PackListPSOAdapterViewHolder : Java.Lang.Object
    {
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
