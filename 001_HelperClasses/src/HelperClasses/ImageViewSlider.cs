/*
 * A ViewPager subclass, plus the adapter that fills it with pages of event images taken from the
 * static EventDetailsImages and loaded by Picasso. Each page is a new ImageView that is added to
 * the pager and returned as its own key.
 */
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Square.Picasso;

namespace GARVILIO
{
    /// <summary>
    /// Pager of full-width images
    /// </summary>
    public class ImageViewSlider : ViewPager
    {
        public ImageViewSlider(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The attribute-set constructor lets the pager be declared in a layout file.
        /// </summary>
        public ImageViewSlider(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A page per image of the event, or its one image when it has no others
    /// </summary>
    public class ImageSliderAdapter : PagerAdapter
    {
        private Context context;

        public ImageSliderAdapter(Context _context)
        {
            context = _context;
        }

        private bool hasImages
        {
            get { return EventDetailsImages.Images != null && EventDetailsImages.Images.Count > 0; }
        }

        public override int Count
        {
            // With no image list there is still one page, and it shows the event's single Image.
            get { return hasImages ? EventDetailsImages.Images.Count : 1; }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // This match works because InstantiateItem returns the page view itself as the key.
            return view == @object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            ImageView image = new ImageView(context);
            // Position ranges over Count, so it stays inside Images whenever that list has
            // entries.
            Picasso.With(context)
                .Load(hasImages ? EventDetailsImages.Images[position].url : EventDetailsImages.Image)
                .Placeholder(Resource.Drawable.placeholderEvent)
                .Into(image);
            container.AddView(image);
            return image;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }
    }
}
