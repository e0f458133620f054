/*
 * Binds order-tracking rows into a list view, one row for each AppsOrderList in the list passed to
 * the constructor. GetView inflates the row layout only when no recycled view is supplied. At that
 * point it caches the child views in a TrackOrderAdapterViewHolder kept in the row's Tag and
 * attaches the click handlers. Every later bind rewrites only tags, visibility, images and text.
 * The handlers read the row index back from button tags at click time, so they act on the row
 * currently shown after recycling. Four stage icons and three connecting lines change image
 * depending on whether invoice, logsheet and receipt data are present.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using FenviLix.Models.HybrisDataModels;
using Android.Content;

namespace FenviLix.Droid.Adapters
{
    /// <summary>
    /// tDetails is the list read by GetView, Count and the indexer. Positions passed in by the list
    /// view index straight into it.
    /// </summary>
    class TrackOrderAdapter : BaseAdapter<AppsOrderList>
    {
        List<AppsOrderList> tDetails;
        Boolean flag;
        public TrackOrderAdapter(List<AppsOrderList> tDetails)
        {
            this.tDetails = tDetails;
            flag = false;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Converts density-independent units to pixels using the current activity's display
        /// density, rounded to the nearest pixel. For example, at density 2.75, 40 dp becomes 110
        /// px and 15 dp becomes 41 px (41.25 rounded).
        /// </summary>
        public static int dpToPx(int dp)
        {
            float density = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.ApplicationContext.Resources.DisplayMetrics.Density;
            return (int)System.Math.Round((double)(dp * density));

        }
        public override View GetView(int position, View convertView, Android.Views.ViewGroup parent)
        {
            var item = convertView;
            TrackOrderAdapterViewHolder holder = null;
            // The item is read before any inflation, so an out-of-range position throws before a
            // view is created.
            var _item = tDetails[position];
           
            if (item == null)
            {
                LayoutInflater mInflater = LayoutInflater.From(parent.Context);
                item = mInflater.Inflate(Resource.Layout.TrackorderAdapterLayout, parent, false);
                holder = new TrackOrderAdapterViewHolder()
                {
                   txtOrderNo = item.FindViewById<TextView>(Resource.Id.txtOrderNo),
                   txtStatus = item.FindViewById<TextView>(Resource.Id.txtStatus),
                   txtODate = item.FindViewById<TextView>(Resource.Id.txtODate),
                   txtSiteName = item.FindViewById<TextView>(Resource.Id.txtSiteName),
                    txtStp = item.FindViewById<TextView>(Resource.Id.txtStp),
                    btnDown = item.FindViewById<ImageButton>(Resource.Id.btnDown),
                   btnUp = item.FindViewById<ImageButton>(Resource.Id.btnUp),
                   btnSide = item.FindViewById<ImageButton>(Resource.Id.btnSide),                  
                    txtOrderID = item.FindViewById<TextView>(Resource.Id.txtOrderID),
                    txtOrderTime = item.FindViewById<TextView>(Resource.Id.txtOrderTime),
                    txtInvoiceNo = item.FindViewById<TextView>(Resource.Id.txtInvoiceNo),
                    txtdeliveryNo = item.FindViewById<TextView>(Resource.Id.txtdeliveryNo),
                    txtOrderDate = item.FindViewById<TextView>(Resource.Id.txtOrderDate),
                    txtInvoiceDate = item.FindViewById<TextView>(Resource.Id.txtInvoiceDate),
                    txtInvoiceTime = item.FindViewById<TextView>(Resource.Id.txtInvoiceTime),
                    txtlogsheetDate = item.FindViewById<TextView>(Resource.Id.txtlogsheetDate),
                    txtReceiptDate = item.FindViewById<TextView>(Resource.Id.txtReceiptDate),
                    txtReceiptTime = item.FindViewById<TextView>(Resource.Id.txtReceiptTime),
                    Details = item.FindViewById<LinearLayout>(Resource.Id.lytDetails),
                    linearMainLayout=item.FindViewById<LinearLayout>(Resource.Id.linearMainLayout),
                    txtVehicleMob = item.FindViewById<TextView>(Resource.Id.txtVehicleMob),
                    btntrack = item.FindViewById<ImageView>(Resource.Id.buttontrack),
                    btntrack1 = item.FindViewById<ImageView>(Resource.Id.buttontrack1),
                    btntrack2 = item.FindViewById<ImageView>(Resource.Id.buttontrack2),
                    btntrack3 = item.FindViewById<ImageView>(Resource.Id.buttontrack3),
                    btnline = item.FindViewById<ImageView>(Resource.Id.buttonline),
                    btnline1 = item.FindViewById<ImageView>(Resource.Id.buttonline1),
                    btnline2 = item.FindViewById<ImageView>(Resource.Id.buttonline2),                 
                };
                // These pixel sizes are set only when a row is first inflated. Recycled rows keep
                // the sizes they already have.
                holder.btntrack.LayoutParameters.Height=dpToPx(40);
                holder.btntrack.LayoutParameters.Width = dpToPx(40);
                holder.btntrack1.LayoutParameters.Height = dpToPx(40);
                holder.btntrack1.LayoutParameters.Width = dpToPx(40);
                holder.btntrack2.LayoutParameters.Height = dpToPx(40);
                holder.btntrack2.LayoutParameters.Width = dpToPx(40);
                holder.btntrack3.LayoutParameters.Height = dpToPx(40);
                holder.btntrack3.LayoutParameters.Width = dpToPx(40);
                holder.btnline.LayoutParameters.Width = dpToPx(40);
                holder.btnline1.LayoutParameters.Width = dpToPx(40);
                holder.btnline2.LayoutParameters.Width = dpToPx(40);
                holder.btnDown.LayoutParameters.Height = dpToPx(15);
                holder.btnDown.LayoutParameters.Width = dpToPx(15);
                holder.btnUp.LayoutParameters.Height = dpToPx(15);
                holder.btnUp.LayoutParameters.Width = dpToPx(15);


                // Opens the order detail page modally for the row whose index is stored in
                // btnDown's Tag. The binding code below sets that tag to the same position as
                // btnSide's, so either tag identifies the row.
                holder.btnSide.Click += (sender, e) =>
                {
                    int i = (int)holder.btnDown.Tag;
                    string orderno = tDetails[i].orderNo;
                    string cusCode = tDetails[i].customerCode;
                    string cusName = tDetails[i].customerName;
                    string stpname = tDetails[i].stpName;
                    string def = tDetails[i].orderDate;
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OrderDetail(orderno,cusCode,cusName,stpname,def));

                };
                // Collapses the details panel and shows the expand arrow again. btnUp's own
                // visibility is not changed here.
                holder.btnUp.Click += (sender, e) =>
                {
                    int i = (int)holder.btnUp.Tag;
                    holder.Details.Visibility = ViewStates.Gone;
                    holder.btnDown.Visibility = ViewStates.Visible;
                };
                // Expands the details panel and hides the expand arrow, so only the collapse
                // control stays reachable.
                holder.btnDown.Click += (sender, e) =>
                {
                    int i = (int)holder.btnDown.Tag;

                    holder.Details.Visibility = ViewStates.Visible;
                    holder.btnDown.Visibility = ViewStates.Gone;
                   
                };
                // Storing the holder in the view's Tag lets recycled rows skip the FindViewById
                // lookups.
                item.Tag = holder;
            }
            else
            {
                holder = item.Tag as TrackOrderAdapterViewHolder;
            }

            // Tags are rewritten on every bind. Without this, handlers attached at inflation would
            // keep acting on the position the view was first created for.
            holder.txtOrderNo.Tag = position;
            holder.txtStatus.Tag = position;
            holder.txtODate.Tag = position;
            holder.txtSiteName.Tag = position;
            holder.txtStp.Tag = position;
            holder.btnDown.Tag =position;
            holder.btnSide.Tag =position;
            holder.txtOrderID.Tag = position;
            holder.txtOrderTime.Tag = position;
            holder.txtInvoiceNo.Tag = position;
            holder.txtdeliveryNo.Tag = position;
            holder.txtOrderDate.Tag = position;
            holder.txtInvoiceDate.Tag = position;
            holder.txtInvoiceTime.Tag = position;
            holder.txtReceiptDate.Tag = position;
            holder.txtReceiptTime.Tag = position;
            holder.txtlogsheetDate.Tag = position;
            holder.btnUp.Tag = position;
            holder.txtVehicleMob.Tag = position;
            // A recycled view may have been expanded for another row, so each bind resets it to
            // the collapsed state.
            holder.Details.Visibility = ViewStates.Gone;
            holder.btnDown.Visibility = ViewStates.Visible;
            try
            {
                holder.txtOrderNo.Text = _item.orderNo;
                holder.txtStatus.Text = _item.orderStatus;
                holder.txtODate.Text = _item.orderDate;
                holder.txtSiteName.Text = _item.stpName;
                holder.txtStp.Text = _item.stpCode;
                // A receipt date counts as absent when it is null, empty or the literal
                // "0000-00-00". Absent dates pick the coloured icon and a transparent line. Hidden
                // date and time views use Invisible, so they still take up layout space.
                if (_item.recieptDate == "0000-00-00" || _item.recieptDate == string.Empty || _item.recieptDate == null)
                {
                    holder.btntrack3.SetImageResource(Resource.Drawable.pod_coloured);
                    holder.btnline2.SetImageResource(Resource.Drawable.transparent);
                    holder.txtReceiptDate.Visibility = ViewStates.Invisible;
                    holder.txtReceiptTime.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.btntrack3.SetImageResource(Resource.Drawable.pod);
                    holder.btnline2.SetImageResource(Resource.Drawable.not_completed);
                    holder.txtReceiptDate.Visibility = ViewStates.Visible;
                    holder.txtReceiptTime.Visibility = ViewStates.Visible;
                }

                // A null or empty logsheet hides both the logsheet date and the vehicle contact
                // number.
                if (_item.logsheet == null || _item.logsheet == string.Empty)
                {
                    holder.btntrack2.SetImageResource(Resource.Drawable.vehicle_assigned_coloured);
                    holder.btnline1.SetImageResource(Resource.Drawable.transparent);
                    holder.txtlogsheetDate.Visibility = ViewStates.Invisible;
                    holder.txtVehicleMob.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.btntrack2.SetImageResource(Resource.Drawable.vehicle_assigned);
                    holder.btnline1.SetImageResource(Resource.Drawable.not_completed);
                    holder.txtlogsheetDate.Visibility = ViewStates.Visible;
                    holder.txtVehicleMob.Visibility = ViewStates.Visible;
                }

                // A null or empty invoice number hides the invoice date and time and clears the
                // first connecting line.
                if (_item.invoice == null || _item.invoice == string.Empty)
                {
                    holder.btntrack1.SetImageResource(Resource.Drawable.invoice_coloured);
                    holder.btnline.SetImageResource(Resource.Drawable.transparent);
                    holder.txtInvoiceDate.Visibility = ViewStates.Invisible;
                    holder.txtInvoiceTime.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.btntrack1.SetImageResource(Resource.Drawable.invoice);
                    holder.btnline.SetImageResource(Resource.Drawable.not_completed);
                    holder.txtInvoiceDate.Visibility = ViewStates.Visible;
                    holder.txtInvoiceTime.Visibility = ViewStates.Visible;
                }

                // Both branches leave the order date visible; only the first stage icon differs.
                if (_item.orderNo == null || _item.orderNo == string.Empty)
                {
                    holder.btntrack.SetImageResource(Resource.Drawable.order_placed_coloured);
                    holder.txtOrderDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.btntrack.SetImageResource(Resource.Drawable.order_placed);
                    holder.txtOrderDate.Visibility = ViewStates.Visible;
                }
                // Text is assigned in every case after the stage checks, including values whose
                // views were just made invisible.
                holder.txtOrderID.Text = _item.orderNo;
                holder.txtOrderTime.Text = _item.orderTime;
                holder.txtInvoiceNo.Text = _item.invoice;
                holder.txtdeliveryNo.Text = _item.vehicleNo;
                holder.txtOrderDate.Text = _item.orderDate;
                holder.txtInvoiceDate.Text = _item.invoiceDate;
                holder.txtInvoiceTime.Text = _item.invoiceTime;
                holder.txtlogsheetDate.Text = _item.logsheetDate;
                holder.txtVehicleMob.Text = _item.vehicleContactNo;
                holder.txtReceiptDate.Text = _item.recieptDate;
                holder.txtReceiptTime.Text = _item.recieptTime;
            }
            catch (Exception e) { }
            return item;
        }

        /// <summary>
        /// A null tDetails makes Count throw inside the try, so the list shows zero rows instead of
        /// failing.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return tDetails.Count;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Out-of-range indexes throw from the underlying list.
        /// </summary>
        public override AppsOrderList this[int index]
        {
            get
            {
                return tDetails[index];
            }
        }
    }


    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in an Android View's Tag. One
    /// holder is created for each inflated row and reused every time that row is recycled.
    /// </summary>
    class TrackOrderAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtOrderNo { get; set; }
        public TextView txtStatus { get; set; }

        public TextView txtODate { get; set; }

        public TextView txtSiteName { get; set; }

        public TextView txtStp { get; set; }

        public ImageButton btnDown {get;set;}
        public ImageButton btnUp { get; set; }
        public ImageButton btnSide { get; set; }
        public LinearLayout Details { get; set; }
        public ImageView btntrack { get; set; }
        public ImageView btntrack1 { get; set; }
        public ImageView btntrack2 { get; set; }
        public ImageView btntrack3 { get; set; }
        public ImageView btnline { get; set; }
        public ImageView btnline1 { get; set; }
        public ImageView btnline2 { get; set; }
        public TextView txtOrderID { get; set; }
        public TextView txtOrderTime { get; set; }
        public TextView txtInvoiceNo { get; set; }
        public TextView txtdeliveryNo { get; set; }
        public TextView txtlogsheet { get; set; }
        public TextView txtOrderDate { get; set; }       
        public TextView txtInvoiceDate { get; set; }
        public TextView txtInvoiceTime { get; set; }
        public TextView txtdeliveryDate { get; set; }
        public TextView txtlogsheetDate { get; set; }
        public TextView txtReceiptDate { get; set; }
        public TextView txtReceiptTime { get; set; }
        public LinearLayout linearMainLayout { get; set; }
        public TextView txtVehicleMob { get; set; }
    }
}
