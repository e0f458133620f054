/*
 * Supplies pages for a ViewPager image slider: four pages, each showing the same drawable, with a
 * row of dot indicators drawn inside every page. InstantiateItem inflates a page, adds one dot per
 * page with the current page's dot dark green and the rest gray, and attaches the page to the
 * container. DestroyItem detaches it again.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.ViewPager.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace FenviLix.Droid
{
    public class CustomPagerAdapter: PagerAdapter
    {
        LinearLayout mdotsLayout;
        int[] mResources = {
            Resource.Drawable.sldr_1_mobile,
            Resource.Drawable.sldr_1_mobile,
            Resource.Drawable.sldr_1_mobile,
            Resource.Drawable.sldr_1_mobile
        };
        Context mContext;
        LayoutInflater mLayoutInflater;
        int dotsCounts;
        static TextView[] mDotsText;

        public CustomPagerAdapter(Context context)
        {
            mContext = context;
        }

        public override bool IsViewFromObject(Android.Views.View view, Object @object)
        {
            // The page layout's root must be a FrameLayout; otherwise this cast and the one in
            // DestroyItem throw InvalidCastException.
            return view == (FrameLayout)@object;
        }

        public override int Count
        {
            get { return mResources.Length; }
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            mLayoutInflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
            View itemView = mLayoutInflater.Inflate(Resource.Layout.sldr_pageritem_mobile, container, false);
            ImageView imageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);
        
            mdotsLayout = (LinearLayout)itemView.FindViewById(Resource.Id.dotsLayout);
            imageView.SetImageResource(mResources[position]);
            // One dot is made per page, so the dot count always equals Count.
            dotsCounts = mResources.Length;
            // mDotsText is static and rebuilt for each page, so it only holds the dots of the page
            // created most recently.
            mDotsText = new TextView[dotsCounts];

            for (int i = 0; i < dotsCounts; i++)
            {
                mDotsText[i] = new TextView(mContext);
                mDotsText[i].Text = ".";
                mDotsText[i].SetTextSize(ComplexUnitType.Dip, 45);
                mDotsText[i].SetTypeface(null, TypefaceStyle.Bold);

                // Example: for position 2 of 4, the third dot is dark green and the other three
                // are gray.
                if (i == position)
                {
                    mDotsText[i].SetTextColor(Color.DarkGreen);
                }
                else
                {
                    mDotsText[i].SetTextColor(Color.Gray);
                }
                // Dots go into the page's own layout, so each page carries a fixed indicator for
                // its position instead of sharing one row.
                mdotsLayout.AddView(mDotsText[i]);
            }

            container.AddView(itemView);

            return itemView;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            container.RemoveView((FrameLayout)@object);
        }
        
    }
}
