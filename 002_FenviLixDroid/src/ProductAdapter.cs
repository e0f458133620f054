/*
 * Drop-down adapter for product search suggestions, showing each product's code and name. The
 * filter matches the typed text case-insensitively against Product.ToString() for each item in a
 * copy of the list taken at construction. When there are matches, the displayed product list is
 * replaced with them and their string forms are added to the base ArrayAdapter.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix.Droid
{
    public class ProductAdapter : ArrayAdapter<Product>
    {
        private List<Product> products;
        /// <summary>
        /// A copy of the initial data that the shown code never changes, so every search runs
        /// against the full list.
        /// </summary>
        private List<Product> tempItems;
        /// <summary>
        /// Rebuilt by each filtering pass and copied into products when results are published.
        /// </summary>
        private List<Product> suggestions;
        private int layoutResourceId;
        private Context context;
        public ProductAdapter(Context context, int layoutResourceId, List<Product> data)
    : base(context, layoutResourceId, data)
        {
            this.products = data;
            this.tempItems = new List<Product>(this.products);
            this.suggestions = new List<Product>();
            this.context = context;
            this.layoutResourceId = layoutResourceId;
        }




        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Binds from products rather than from the base adapter's items, so the rows follow the
        /// list set in PublishResults.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                var inflater = LayoutInflater.From(context);
                view = inflater.Inflate(layoutResourceId, parent, false);
            }

            Product product = products[position];
            TextView txtSearchCode = view.FindViewById<TextView>(Resource.Id.txtSearchCode);
            TextView textview2 = view.FindViewById<TextView>(Resource.Id.textview2);
            txtSearchCode.Text = product.code;
            textview2.Text = product.name;
            return view;
        }

        /// <summary>
        /// Count also comes from products, so it agrees with the index range GetView reads.
        /// </summary>
        public override int Count
        {
            get
            {
                return products.Count;
            }
        }

        /// <summary>
        /// A new filter is created on each access; its only state is the adapter reference.
        /// </summary>
        public override Android.Widget.Filter Filter
        {
            get
            {
                return new ProductFilter(this);
            }
        }

        private class ProductFilter : Android.Widget.Filter
        {
            private ProductAdapter adapter;
            public ProductFilter(ProductAdapter adapter)
            {
                this.adapter = adapter;
            }


            public override Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue)
            {
                // Filtered values are Java strings, so the converted text is the product's
                // ToString() form.
                string str = resultValue.ToString();
                return new Java.Lang.String(str);
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                // A null constraint returns empty results, which PublishResults ignores, so the
                // current list stays.
                if (constraint != null)
                {
                    int count = 0;
                    adapter.suggestions.Clear();
                    foreach (Product product in adapter.tempItems)
                    {
                        // Example: typing "ab" matches a product whose ToString() contains "AB",
                        // "Ab" or "ab".
                        if (product.ToString().ToLower().Contains(constraint.ToString().ToLower()))
                        {
                            adapter.suggestions.Add(product);
                            count++;
                        }
                    }

                    Java.Lang.Object[] objects = new Java.Lang.Object[count];

                    for (int i = 0; i < adapter.suggestions.Count; i++)
                    {
                        objects[i] = new Java.Lang.String(adapter.suggestions[i].ToString());
                    }
                    


                    FilterResults filterResults = new FilterResults();
                    filterResults.Values = objects;
                    filterResults.Count = adapter.suggestions.Count;
                    return filterResults;
                }
                else
                {
                    return new FilterResults();
                }
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // With no matches, the previous list and rows stay in place.
                Java.Lang.Object[] filterList = (Java.Lang.Object[])results.Values;
                if (results != null && results.Count > 0)
                {
                    // products is replaced before NotifyDataSetChanged so that GetView and Count
                    // read the new matches.
                    adapter.products = new List<Product>(adapter.suggestions);
                    adapter.Clear();
                    
                    foreach (Java.Lang.Object c in filterList)
                    {
                        ((ArrayAdapter)adapter).Add(c);
                        adapter.NotifyDataSetChanged();
                    }
                }
            }
        }


        
    }
}
