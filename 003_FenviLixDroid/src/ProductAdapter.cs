/*
 * Feeds Product rows to an Android list or autocomplete view and filters them by text. GetView and
 * Count read the products list, which starts as the supplied data. tempItems keeps a separate copy
 * of the full set, which every filter run searches, and suggestions holds the latest matches. A
 * filter run collects matches into suggestions. Publishing then makes them the new products list
 * and refills the underlying ArrayAdapter with their strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using FenviLix.Models;
using Android.Views;

namespace FenviLix.Droid
{
    public class ProductAdapter : ArrayAdapter<Product>
    {
        List<Product> products;
        List<Product> tempItems;
        List<Product> suggestions;

        private int layoutResourceId;
        private Context context;

        public ProductAdapter(Context context, int layoutResourceId, List<Product> data) : base(context, layoutResourceId, data)
        {
            products = data;
            // tempItems is a separate copy, so replacing products after a filter leaves the full
            // set searchable.
            tempItems = new List<Product>(products); 
            suggestions = new List<Product>();
            this.context = context;
            this.layoutResourceId = layoutResourceId;
        }

        /// <summary>
        /// Ids are just positions, so they shift when filtering replaces the rows.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;

            // Reuses the recycled row when one is given and inflates a new one only otherwise.
            if (row == null)
            {
                row = LayoutInflater.From(context).Inflate(layoutResourceId, parent, false);
            }

            var item = products[position];
            TextView code = row.FindViewById<TextView>(Resource.Id.tv_skuCode);
            TextView description = row.FindViewById<TextView>(Resource.Id.tv_description);

            code.Text = item.PRODUCTCODE;
            description.Text = item.PRODUCTALIAS;

            return row;
        }
        public override int Count
        {
            get
            {
                return products.Count;
            }
        }

        public override Filter Filter
        {
            get
            {
                // A new filter object is built on every access, and every one of them works on
                // this adapter's shared lists.
                return new ProductFilter(this);
            }
        }

        private class ProductFilter : Filter
        {
            private ProductAdapter adapter;

            public ProductFilter(ProductAdapter adapter)
            {
                this.adapter = adapter;
            }
            public override Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue)
            {
                return new Java.Lang.String(resultValue.ToString());
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                if (constraint != null)
                {
                    int count = 0;
                    adapter.suggestions.Clear();
                    foreach (Product product in adapter.tempItems)
                    {
                        // Matching is a case-insensitive substring test on Product.ToString(); for
                        // example, the constraint "bl" matches a product whose text is "BLUE 20L".
                        if (product.ToString().ToLower().Contains(constraint.ToString().ToLower()))
                        {
                            adapter.suggestions.Add(product);
                            count++;
                        }
                    }

                    // The results are the matches' strings, not Product objects, and Count equals
                    // the number of matches.
                    Java.Lang.Object[] finalResults = new Java.Lang.Object[count];
                    for (int i = 0; i < adapter.suggestions.Count; i++)
                    {
                        finalResults[i] = new Java.Lang.String(adapter.suggestions[i].ToString());
                    }

                    FilterResults filterResults = new FilterResults
                    {
                        Values = finalResults,
                        Count = adapter.suggestions.Count
                    };

                    return filterResults;
                }
                // A null constraint yields empty results, which PublishResults treats as no
                // change.
                return new FilterResults();
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                var tempValues = (Java.Lang.Object[])results.Values;
                // Only a non-empty result replaces the list. With no matches, the previous rows
                // stay.
                if (results != null && results.Count > 0)
                {
                    adapter.products = new List<Product>(adapter.suggestions);
                    adapter.Clear();
                    foreach (var p in tempValues)
                    {
                        ((ArrayAdapter)adapter).Add(p);
                        adapter.NotifyDataSetChanged();
                    }
                }
            }
        }
    }
}
