/*
 * Lists STP entries as rows that show each entry's code and name. GetView inflates a new row view
 * on every call and reuses only the holder object from a recycled view, then points the holder at
 * the new row's text views and binds them.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using FenviLix.Models;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using System;
using System.Collections.Generic;


namespace FenviLix.Droid
{
    class STPDetailsAdapter : BaseAdapter<STPData>
    {
        private List<STPData> stpData;

        public STPDetailsAdapter(List<STPData> stpData)
        {
            this.stpData = stpData;
        }

        /// <summary>
        /// Returns the position converted to a Java object, not the STPData. The typed indexer
        /// gives the entry itself.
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
            View row = convertView;
            // Read first, so position must be a valid index into stpData.
            STPData stp = stpData[position];


            STPDetailsAdapterViewHolder holder = new STPDetailsAdapterViewHolder();
            if (row != null)
            {
                // Falls back to the new holder when the recycled view carries no holder in its
                // Tag.
                holder = row.Tag as STPDetailsAdapterViewHolder ?? holder;
            }


            // Inflates on every bind, so the recycled view itself is not returned.
            row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.fragment_stp_popup_list_item, parent, false);
            holder.txtStpCode = row.FindViewById<TextView>(Resource.Id.txt_stpcode);
            holder.txtStpName = row.FindViewById<TextView>(Resource.Id.txt_stpname);
            row.Tag = holder;


            holder.txtStpCode.Text = stp.code;
            holder.txtStpName.Text = stp.name;

            return row;
        }


        /// <summary>
        /// Returns 0 when stpData is null, because the resulting exception is caught.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return stpData.Count;
                }
                catch (Exception e)
                {
                    return 0;
                }

            }
        }

        public override STPData this[int position]
        {
            get
            {
                return stpData[position];
            }
        }


    }


    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    class STPDetailsAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtStpCode;
        public TextView txtStpName;

    }
}
