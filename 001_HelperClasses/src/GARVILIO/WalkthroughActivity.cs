/*
 * Pages through intro texts read from a string array resource and closes when the user taps the
 * done text. The nested pager adapter turns each text into a plain TextView page. The pager's
 * page-selected event shows the done text only on the last page and hides it on every other page.
 * Tapping done finishes the activity, and Home in the action bar acts as Back.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace GARVILIO
{
    /// <summary>
    /// The app's intro pages; done on the last page closes it
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WalkthroughActivity : BaseActivity, View.IOnClickListener
    {
        protected override int LayoutResource
        {
            get { return Resource.Layout.walkthrough_page; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            string[] pages = Resources.GetStringArray(Resource.Array.walkthrough_pages);
            ImageViewSlider pager = FindViewById<ImageViewSlider>(Resource.Id.walkthroughPager);
            TextView done = FindViewById<TextView>(Resource.Id.walkthroughDone);

            // Done shows only at the last index: with three texts it appears at position 2 and
            // hides again after a swipe back. Until the first PageSelected event, its visibility
            // is whatever the layout gives.
            pager.PageSelected += (sender, e) =>
            {
                done.Visibility = e.Position == pages.Length - 1 ? ViewStates.Visible : ViewStates.Gone;
            };
            pager.Adapter = new WalkthroughAdapter(this, pages);
            done.SetOnClickListener(this);
        }

        /// <summary>
        /// Only the done text is registered with this listener, so the clicked view is not checked.
        /// </summary>
        public void OnClick(View v)
        {
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();
            return true;
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = "WALKTHROUGH";
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.back_arrow);
        }

        /// <summary>
        /// A page per intro text
        /// </summary>
        private class WalkthroughAdapter : PagerAdapter
        {
            private Context context;
            private string[] pages;

            public WalkthroughAdapter(Context _context, string[] _pages)
            {
                context = _context;
                pages = _pages;
            }

            /// <summary>
            /// One page per string; an empty array gives a pager with no pages.
            /// </summary>
            public override int Count
            {
                get { return pages.Length; }
            }

            /// <summary>
            /// Each page object returned by InstantiateItem is the page view itself, so an identity
            /// comparison is enough to match them.
            /// </summary>
            public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            {
                return view == @object;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                // A plain TextView with default styling holds the text; position stays between 0
                // and Count minus one, as the pager asks for it.
                TextView page = new TextView(context) { Text = pages[position] };
                container.AddView(page);
                return page;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                // Removes the view that InstantiateItem added; the cast holds because that method
                // returns the TextView itself.
                container.RemoveView((View)@object);
            }
        }
    }
}
