/*
 * Shows a list of packs where the user types a quantity and taps a button to check it against
 * regular stock fetched from the server. Each row's TextChanged handler keeps dictPack in step
 * with the typed text, keyed by position, and GetView refills the box from dictPack, so typed
 * values survive scrolling and recycling. holder.idx links the two: GetView sets it to -1 while it
 * writes the box and to the row's position afterwards, and the handlers, attached once per
 * inflated view, read it to know which pack they serve. The check button queries ET_DETAILSet by
 * the pack's SKUID and DealerInfo.plantCode and colours the stock icon from the first record's
 * TotalRegularT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using FenviLix.Services;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Droid.Adapters
{
    class PackListQueryAdapter : BaseAdapter<Pack>
    {
        /// <summary>
        /// objects to access data
        /// </summary>
        List<Pack> packs;
        /// <summary>
        /// Quantity typed for each position; an entry exists only while that row's box holds text
        /// that parses as a number.
        /// </summary>
        Dictionary<int, double> dictPack = new Dictionary<int, double>();
        /// <summary>
        /// Instantiate the adapter with the list of packs
        /// </summary>
        /// <param name="packs">List of Pack item</param>
        public PackListQueryAdapter(List<Pack> packs) : base()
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
            PackHolder holder;

            var pack = packs[position];
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.query_pack_list_item_unification, parent, false);
                holder = new PackHolder();
                holder.txtPackSize = view.FindViewById<TextView>(Resource.Id.text_pack_size);
                holder.edtQuantitiy = view.FindViewById<EditText>(Resource.Id.edit_pack_quantitiy);
                holder.btnPlus = view.FindViewById<Button>(Resource.Id.btnPlus);
                holder.txtAmount = view.FindViewById<TextView>(Resource.Id.text_pack_amount);
                holder.imgStock = view.FindViewById<ImageView>(Resource.Id.img_stock_status);
                // The position is set again on every bind, like btnPlus.Tag, so the click handler
                // looks up the pack at the position the row shows now.
                holder.idx = position;

                holder.txtPackSize.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
                holder.edtQuantitiy.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());

                holder.btnPlus.SetBackgroundColor(Xamarin.Forms.Color.FromHex("#F7852D").ToAndroid());
                holder.btnPlus.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());
                holder.btnPlus.Click += new EventHandler(async (object sender, EventArgs e) =>
                {
                    int i = holder.idx;
                    // Blank or whitespace-only text ends the tap before the loading dialog
                    // appears.
                    if (holder.edtQuantitiy.Text.ToString().Trim().Equals(""))
                    {
                        return;
                    }
                    double checkQty = 0;
                    DialogService.ShowLoading("Checking....");
                    try
                    {

                        // Text that does not parse shows a toast and clears the box, which through
                        // TextChanged also removes this position from dictPack.
                        checkQty = double.Parse(holder.edtQuantitiy.Text);
                    }
                    catch (Exception)
                    {
                        DialogService.Toast("Invalid input for quantity", 2000);
                        holder.edtQuantitiy.Text = "";
                        DialogService.HideLoading();
                        return;
                    }
                    if (checkQty.ToString().Equals(""))
                        return;
                    string materialcode = holder.txtPackSize.Text;

                    // The request is cancelled if it has not finished within 50000 ms.
                    var cts = new System.Threading.CancellationTokenSource();
                    cts.CancelAfter(50000);

                    // Both values placed in the filter go through EscapeODataLiteral, so a quote
                    // inside them stays part of the string literal.
                    var stocktest = await OrderBookingService.GetRemoteDataAsync<StockQuery>("ET_DETAILSet?$filter=MaterialCode eq '" + EscapeODataLiteral(packs[i].SKUID) + "' and MaterialType eq 'FERT' and PlantCode eq '" + EscapeODataLiteral(DealerInfo.plantCode) + "'", cts.Token);
                    DialogService.HideLoading();

                    if (stocktest == null || stocktest.Count == 0)
                    {
                        DialogService.Toast("Unable to fetch data from server. Please try again later.", 2000);
                        return;
                    }


                    // Only the first record's TotalRegularT is used as the available stock.
                    double regularstock_luz = double.Parse(stocktest.FirstOrDefault().TotalRegularT);

                    // With a stock of 10, a quantity of 4 gives green and 12 gives amber; the red
                    // branch runs only for a quantity of 0 with stock below 0, since 0 up to the
                    // stock already matched green.
                    if (checkQty <= regularstock_luz)
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.green);

                    }
                    else if (checkQty == 0)
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.red);
                    }
                    else if (checkQty > regularstock_luz)
                    {
                        holder.imgStock.Visibility = ViewStates.Visible;
                        holder.imgStock.SetImageResource(Resource.Drawable.amber);
                    }
                });
                // Fires both for user typing and for the text GetView writes; the -1 idx set
                // during binding makes the latter do nothing.
                holder.edtQuantitiy.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                {
                    if (holder.idx < 0)
                        return;
                    double typedQty;
                    if (double.TryParse(holder.edtQuantitiy.Text, out typedQty))
                        dictPack[holder.idx] = typedQty;
                    else
                        dictPack.Remove(holder.idx);
                };
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as PackHolder;
            }
            // Marks the holder as binding, so the text writes below do not store into dictPack
            // under the position this row showed before.
            holder.idx = -1;
            holder.btnPlus.Tag = position;
            holder.txtPackSize.Text = pack.PACKALIAS;
            holder.edtQuantitiy.Text = pack.QUANTITY.ToString();

            // dictPack holds the quantity typed for each position; without one, the box is
            // cleared, overwriting the Pack.QUANTITY value set just above.
            if (dictPack.ContainsKey(position))
                holder.edtQuantitiy.Text = dictPack[position].ToString();
            else
                holder.edtQuantitiy.Text = "";
            holder.idx = position;
            return view;
        }

        /// <summary>
        /// Escapes single quotes in a value used inside an OData string literal
        /// </summary>
        private static string EscapeODataLiteral(string value)
        {
            // Doubles each single quote, e.g. A'B becomes A''B; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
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

        /// <summary>
        /// idx is -1 while GetView fills the row and otherwise holds the position the row shows.
        /// </summary>
        class PackHolder : Java.Lang.Object
        {
            //Your adapter views to re-use
            public TextView txtPackSize;
            public EditText edtQuantitiy;
            public Button btnPlus;
            public TextView txtAmount;
            public ImageView imgStock;
            public int idx;
        }
    }

}
