/*
 * Lists STP entries by code and name. Each GetView call inflates a fresh row view, even when a
 * recycled view is passed in, and fills it from the STPData at that position. The typed indexer
 * returns entries directly.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix.Droid
{
    class STPDetailsAdapter : BaseAdapter<STPData>
    {
        List<STPData> stpData;
        public STPDetailsAdapter(List<STPData> stpData)
        {
            this.stpData = stpData;
        }

        /// <summary>
        /// Returns the position itself as a Java object, not the STPData; use the typed indexer for
        /// the entry.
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
            View view = convertView;
            var item = stpData[position];
            STPDetailsAdapterViewHolder holder = new STPDetailsAdapterViewHolder();
            // A recycled view's holder is taken over, but its fields are then overwritten with the
            // views of the newly inflated row.
            if (view != null)
                holder = view.Tag as STPDetailsAdapterViewHolder ?? holder;

            // The row is inflated on every call, so convertView is never returned.
            var inflater = LayoutInflater.From(parent.Context);
            view = inflater.Inflate(Resource.Layout.cruise_stp2_select_item, parent, false);
            holder.txtStpCode = view.FindViewById<TextView>(Resource.Id.txtStpCode);
            holder.txtStpName = view.FindViewById<TextView>(Resource.Id.txtStpName);

            holder.txtStpCode.Text = item.code;
            holder.txtStpName.Text = item.name;
            return view;
        }

        public override int Count
        {
            get
            {
                try
                {
                    // A null stpData yields a count of 0 through the caught exception.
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
            get { return stpData[position]; }
        }
    }

    class STPDetailsAdapterViewHolder : Java.Lang.Object
    {
        public TextView txtStpCode, txtStpName;
    }
}
