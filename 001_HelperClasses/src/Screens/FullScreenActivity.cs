/*
 * Shows images full screen in portrait. An ImageViewSlider pager is built in code, given an
 * ImageSliderAdapter and added to the imageContainer layout.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Square.Picasso;

namespace GARVILIO
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FullScreenActivity : Activity
    {
        private ImageViewSlider viewPager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.fullscreen_activity);

            // Hides the status bar and clears the flag that would force it to stay visible.
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            viewPager = new ImageViewSlider(this);
            viewPager.Adapter = new ImageSliderAdapter(this);

            LinearLayout imageContainer = FindViewById<LinearLayout>(Resource.Id.imageContainer);
            imageContainer.AddView(viewPager);
        }
    }
}
