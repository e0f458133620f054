/*
 * Binds a list of orders to rows that show the order's number, status, date and site, plus a
 * collapsible panel with a four-step tracking timeline: order placed, invoice generated, out for
 * delivery and receipt. Each step's icon, connecting line and date fields switch between awaited
 * and done states, depending on whether the order has an order number, invoice, logsheet or
 * receipt date. Rows keep a view holder in the view's Tag. Click handlers are attached once when a
 * row is inflated and read the row's current position from tags refreshed on every bind. The side
 * button opens an order detail page for that row's order.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix.Droid.Adapters
{
    class TrackOrderAdapter : BaseAdapter<AppsOrderList>
    {
        /// <summary>
        /// Orders in display order; positions passed to GetView index straight into this list.
        /// </summary>
        private List<AppsOrderList> tDetails;
        bool flag;
        public TrackOrderAdapter(List<AppsOrderList> tDetails)
        {
            this.tDetails = tDetails;
            flag = false;
        }

        /// <summary>
        /// Returns the position itself, not the order; the indexer below gives the order.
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
        /// A null convertView means a new row: it is inflated, its views are found once and its
        /// handlers attached; a recycled row reuses the holder from its Tag.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TrackOrderAdapterViewHolder holder;
            View view = convertView;
            var order = tDetails[position];
            if (view == null)
            {

                // Inflated with the list as parent but not attached, so the layout's own
                // parameters apply to the row.
                view = LayoutInflater.From(parent.Context).
                    Inflate(Resource.Layout.TrackOrder, parent, false);
                holder = new TrackOrderAdapterViewHolder();
                holder.txtOrderNo = (TextView)view.FindViewById(Resource.Id.txtOrderNo);
                holder.txtStatus = (TextView)view.FindViewById(Resource.Id.txtStatus);
                holder.txtODate = (TextView)view.FindViewById(Resource.Id.txtODate);
                holder.txtSiteName = (TextView)view.FindViewById(Resource.Id.txtSiteName);
                holder.btnDown = view.FindViewById<ImageButton>(Resource.Id.btnDown);
                holder.btnUp = view.FindViewById<ImageButton>(Resource.Id.btnUp);
                holder.btnSide = view.FindViewById<ImageButton>(Resource.Id.btnSide);
                holder.txtOrderID = (TextView)view.FindViewById(Resource.Id.txtOrderID);
                holder.txtOrderTime = (TextView)view.FindViewById(Resource.Id.txtOrderTime);
                holder.txtInvoiceNo = (TextView)view.FindViewById(Resource.Id.txtInvoiceNo);
                holder.txtdeliveryNo = (TextView)view.FindViewById(Resource.Id.txtdeliveryNo);
                holder.txtOrderDate = (TextView)view.FindViewById(Resource.Id.txtOrderDate);
                holder.txtInvoiceDate = (TextView)view.FindViewById(Resource.Id.txtInvoiceDate);
                holder.txtInvoiceTime = (TextView)view.FindViewById(Resource.Id.txtInvoiceTime);
                holder.txtlogsheetDate = (TextView)view.FindViewById(Resource.Id.txtlogsheet);
                holder.Details = (LinearLayout)view.FindViewById(Resource.Id.Details);
                holder.txtVehicleMob = (TextView)view.FindViewById(Resource.Id.txtMob);
                holder.txtReceiptDate = (TextView)view.FindViewById(Resource.Id.txtReceiptDate);
                holder.txtReceiptTime = (TextView)view.FindViewById(Resource.Id.txtReceipttime);
                holder.btntrack = (ImageView)view.FindViewById(Resource.Id.btntrack);
                holder.btntrack1 = (ImageView)view.FindViewById(Resource.Id.btntrack1);
                holder.btntrack2 = (ImageView)view.FindViewById(Resource.Id.btntrack2);
                holder.btntrack3 = (ImageView)view.FindViewById(Resource.Id.btntrack3);
                holder.btnline = (ImageView)view.FindViewById(Resource.Id.btnline);
                holder.btnline1 = (ImageView)view.FindViewById(Resource.Id.btnline1);
                holder.btnline2 = (ImageView)view.FindViewById(Resource.Id.btnline2);
                // Timeline icons are sized to 40 dp and the expand and collapse arrows to 15 dp,
                // converted to pixels for the device density; the lines get only a width.
                holder.btntrack.LayoutParameters.Height = dpToPx(40);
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
                // btnDown's Tag holds the same position as btnSide's, so the order number and
                // customer code come from the row currently bound, not the one it was inflated
                // for.
                holder.btnSide.Click += (sender, e) =>
                {
                    int pos = (int)holder.btnDown.Tag;
                    var str = tDetails[pos].orderNo;
                    var str1 = tDetails[pos].customerCode;
                    // The push is not awaited; the handler returns while the modal page opens.
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OrderDetail(str, str1));
                };
                // Collapsing hides the detail panel and brings back the expand button; the panel is
                // collapsed again on every bind, so a recycled row starts collapsed for its new order.
                holder.btnUp.Click += (object sender, EventArgs e) =>
                {
                    int pos = (int)holder.btnUp.Tag;

                    holder.Details.Visibility = ViewStates.Gone;
                    holder.btnDown.Visibility = ViewStates.Visible;
                };

                // Expanding shows the detail panel and hides the expand button itself.
                holder.btnDown.Click += (object sender, EventArgs e) =>
                {
                    int pos = (int)holder.btnDown.Tag;
                    holder.Details.Visibility = ViewStates.Visible;
                    holder.btnDown.Visibility = ViewStates.Gone;
                };
                // Storing the holder in the view's Tag lets a recycled view skip the lookups.
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as TrackOrderAdapterViewHolder;
            }

            // Positions are rewritten on every bind because the handlers attached at inflation
            // stay with the view across recycling.
            holder.txtOrderNo.Tag = (Java.Lang.Object)position;
            holder.txtStatus.Tag = (Java.Lang.Object)position;
            holder.txtODate.Tag = (Java.Lang.Object)position;
            holder.txtSiteName.Tag = (Java.Lang.Object)position;
            holder.btnDown.Tag = (Java.Lang.Object)position;
            holder.btnSide.Tag = (Java.Lang.Object)position;
            holder.txtOrderID.Tag = (Java.Lang.Object)position;
            holder.txtOrderTime.Tag = (Java.Lang.Object)position;
            holder.txtInvoiceNo.Tag = (Java.Lang.Object)position;
            holder.txtdeliveryNo.Tag = (Java.Lang.Object)position;
            holder.txtOrderDate.Tag = (Java.Lang.Object)position;
            holder.txtInvoiceDate.Tag = (Java.Lang.Object)position;
            holder.txtInvoiceTime.Tag = (Java.Lang.Object)position;
            holder.txtlogsheetDate.Tag = (Java.Lang.Object)position;
            holder.btnUp.Tag = (Java.Lang.Object)position;
            holder.txtVehicleMob.Tag = (Java.Lang.Object)position;
            holder.txtReceiptDate.Tag = (Java.Lang.Object)position;
            holder.txtReceiptTime.Tag = (Java.Lang.Object)position;
            // Every bind starts collapsed, whatever state the recycled view was left in.
            holder.Details.Visibility = ViewStates.Gone;
            holder.btnDown.Visibility = ViewStates.Visible;

            // Any exception while filling the row skips the remaining assignments, and the row is
            // still returned with whatever was already set.
            try
            {
                
                holder.txtOrderNo.Text = order.orderNo;
             
                holder.txtStatus.Text = order.orderStatus;

                holder.txtODate.Text = order.orderDate;

                holder.txtSiteName.Text = order.stpName;
           

                // A receipt date of 0000-00-00, empty or null counts as not yet received;
                // Invisible keeps the hidden date and time taking up their space, so the timeline
                // layout does not shift.
                if (order.recieptDate == "0000-00-00" || order.recieptDate == string.Empty || order.recieptDate == null)
                {
                    holder.btntrack3.SetImageResource(Resource.Drawable.RealAwaited_Receipt);
                    holder.btnline2.SetImageResource(Resource.Drawable.Dotted_Line);
                    holder.txtReceiptDate.Visibility = ViewStates.Invisible;
                    holder.txtReceiptTime.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.btntrack3.SetImageResource(Resource.Drawable.Receipt_Received);
                    holder.btnline2.SetImageResource(Resource.Drawable.Green_Dotted_Line);
                    holder.txtReceiptDate.Visibility = ViewStates.Visible;
                    holder.txtReceiptTime.Visibility = ViewStates.Visible;
                }

                // A non-empty logsheet marks the order as out for delivery and shows the logsheet
                // date and the vehicle contact number.
                if (order.logsheet == null || order.logsheet == string.Empty)
                {
                    holder.btntrack2.SetImageResource(Resource.Drawable.Realawaited_Deliveer);
                    holder.btnline1.SetImageResource(Resource.Drawable.Dotted_Line);
                    holder.txtlogsheetDate.Visibility = ViewStates.Invisible;
                    holder.txtVehicleMob.Visibility = ViewStates.Invisible;

                }
                else
                {
                    holder.btntrack2.SetImageResource(Resource.Drawable.Out_Of_Delivery);
                    holder.btnline1.SetImageResource(Resource.Drawable.Green_Dotted_Line);
                    holder.txtlogsheetDate.Visibility = ViewStates.Visible;
                    holder.txtVehicleMob.Visibility = ViewStates.Visible;
                }

                // An invoice number marks the invoice step as done; the invoice date and time are
                // made visible in this branch.
                if (order.invoice == null || order.invoice == string.Empty)
                {
                    holder.btntrack1.SetImageResource(Resource.Drawable.Realawaited_Invoice);
                    holder.btnline.SetImageResource(Resource.Drawable.Dotted_Line);
                    holder.txtInvoiceDate.Visibility = ViewStates.Invisible;
                    holder.txtInvoiceTime.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.btntrack1.SetImageResource(Resource.Drawable.Invoice_Generated);
                    holder.btnline.SetImageResource(Resource.Drawable.Green_Dotted_Line);
                    holder.txtInvoiceDate.Visibility = ViewStates.Visible;
                    holder.txtInvoiceTime.Visibility = ViewStates.Visible;
                }

                // Only the icon depends on the order number; the order date is shown in both
                // branches.
                if (order.orderNo == null || order.orderNo == string.Empty)
                {

                    holder.btntrack.SetImageResource(Resource.Drawable.Realawaited_Order);
                    holder.txtOrderDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.btntrack.SetImageResource(Resource.Drawable.Order_Placed);
                    holder.txtOrderDate.Visibility = ViewStates.Visible;
                }

                // Texts are filled whether or not their fields were hidden above; hidden fields
                // just keep their value out of sight.
                holder.txtOrderID.Text = order.orderNo;
                holder.txtOrderTime.Text = order.orderTime;
                holder.txtInvoiceNo.Text = order.invoice;
                holder.txtdeliveryNo.Text = order.vehicleNo;
                holder.txtOrderDate.Text = order.orderDate;
                holder.txtInvoiceDate.Text = order.invoiceDate;
                holder.txtInvoiceTime.Text = order.invoiceTime;
                holder.txtlogsheetDate.Text = order.logsheetDate;
                holder.txtVehicleMob.Text = order.vehicleContactNo;
                holder.txtReceiptDate.Text = order.recieptDate;
                holder.txtReceiptTime.Text = order.recieptTime;
            }
            catch (Exception)
            {

            }
            return view;
        }

        /// <summary>
        /// Converts density-independent pixels to pixels with the current activity's density,
        /// rounding half to even; e.g. 40 dp at density 2.75 gives 110, and 15 dp at density 1.5
        /// gives 22.5, which rounds to 22.
        /// </summary>
        public static int dpToPx(int dp)
        {
            float density = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.
            ApplicationContext.Resources.DisplayMetrics.Density;
            return (int)Math.Round(dp * density);
        }
        /// <summary>
        /// A null list makes the Count lookup throw, which is caught and reported as zero rows.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return tDetails.Count;

                }
                catch (Exception)
                {

                    return 0;
                }
            }
        }

        /// <summary>
        /// Indexes the list directly, so an out-of-range index throws.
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
    /// Holds the views found once per inflated row, so binding a recycled row needs no FindViewById
    /// calls.
    /// </summary>
    class TrackOrderAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtOrderNo;
        public TextView txtStatus;

        public TextView txtODate;
        public TextView txtSiteName;
        public TextView txtStpCode;
        public ImageButton btnDown;
        public ImageButton btnUp;
        public ImageButton btnSide;

        public LinearLayout Details;

        public ImageView btntrack;
        public ImageView btntrack1;
        public ImageView btntrack2;
        public ImageView btntrack3;
        public ImageView btnline;
        public ImageView btnline1;
        public ImageView btnline2;

        public TextView txtOrderID;
        public TextView txtOrderTime;
        public TextView txtInvoiceNo;
        public TextView txtdeliveryNo;
        public TextView txtlogsheet;
        public TextView txtOrderDate;
        public TextView txtInvoiceDate;
        public TextView txtInvoiceTime;

        public TextView txtdeliveryDate;
        public TextView txtReceiptDate;
        public TextView txtReceiptTime;
        public TextView txtlogsheetDate;
        public TextView txtVehicleMob;
    }

}
