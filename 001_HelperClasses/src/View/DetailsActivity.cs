/*
 * Shows one event: the id and image URL come from the launching intent, the details are fetched
 * through DataPool into the static Events.eventDetails, and a WebView gif with a progress bar
 * covers the screen until that fetch completes. The loaded record then fills the header, dates,
 * description, distance and recommendation count, and the click handlers read it again later. Two
 * tabs depend on runtime permissions: sharing asks for storage with request code 0, and
 * recommending asks for phone state with code 1. OnRequestPermissionsResult retries the same
 * action after a grant. Recommending updates the label at once and reverts it if the server call
 * fails.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using Math = System.Math;
using Square.Picasso;
using Android.Net;
using Android.Telephony;
using WELMERIX;
using System.Threading.Tasks;

namespace GARVILIO
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DetailsActivity : BaseActivity, View.IOnClickListener, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        LinearLayout dpContainer;
        LinearLayout Tab1;
        LinearLayout Tab2;
        LinearLayout Tab3;
        LinearLayout tabContainer;
        LinearLayout divider1;
        LinearLayout gifholder;

        TextView detailsHeader;
        TextView detailsText;
        TextView readmoreText;
        TextView distance;
        TextView recommends;
        TextView recommendText;
        TextView detailsdateText;

        ImageView detailsDp;
        ImageView recommendImg;

        ScrollView scrollContainer;

        /// <summary>
        /// Set while a recommend or unrecommend call is in flight, so further taps are ignored
        /// until that call finishes.
        /// </summary>
        bool recommendClicked = false;

        bool Loaded;
        ProgressBar progressBar;
        WebView gifContainer;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set our view from the "main" layout resource
            base.OnCreate(savedInstanceState);       
            init();
            setOnClickListener();
        }

        protected override int LayoutResource
        {
            get {return Resource.Layout.details;}
        }

        /// <summary>
        /// Divides by the density factor and truncates, e.g. 1080 px at density 2.625 gives 411.43,
        /// returned as 411.
        /// </summary>
        int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Fetches the event and loads the header image; the result is always 0 and exists only so
        /// the method can be awaited.
        /// </summary>
        async Task<int> setDp()
        {
            var dm = Resources.DisplayMetrics;
            var widthInDp = ConvertPixelsToDp(dm.WidthPixels);

            // When the intent has no Id extra, -1 is passed on to getEventDetails.
            int id = Intent.GetIntExtra("Id", -1);

            // init and recommendThisEvent both read this static field later, so it must be set
            // before they use it.
            Events.eventDetails = await DataPool.getInstance(this).getEventDetails(id);

            string imageUrl = Intent.GetStringExtra("ImageUrl");



            EventDetailsImages.Image = imageUrl;

            EventDetailsImages.Images = Events.eventDetails.images;

            // A supplied URL takes priority; the image is resized to twice the dp width by one and
            // a half times it, e.g. a 360 dp screen gives 720 x 540 px.
            if (imageUrl != "")
            {
                Picasso.With(this)
                .Load(imageUrl)
                    .CenterCrop()
                    .Resize(widthInDp + widthInDp, widthInDp + widthInDp / 2)
                    .Placeholder(Resource.Drawable.placeholderEvent)
                .Into(detailsDp);
            }
            else
            {
                // Without a URL the first gallery image is used; an empty list loads nothing, and
                // only a null list falls back to the placeholder.
                if (EventDetailsImages.Images != null)
                {
                    if (EventDetailsImages.Images.Count > 0)
                    {
                        Picasso.With(this)
                            .Load(EventDetailsImages.Images[0].url)
                        .CenterCrop()
                        .Resize(widthInDp + widthInDp, widthInDp + widthInDp / 2)
                        .Placeholder(Resource.Drawable.placeholderEvent)
                            .Into(detailsDp);
                    }
                }
                else
                {
                    // The placeholder is sized at half the other branches' dimensions, e.g. 360 x
                    // 180 on a 360 dp screen.
                    Picasso.With(this)
                         .Load(Resource.Drawable.placeholderEvent)
                     .CenterCrop()
                     .Resize(widthInDp, widthInDp / 2)
                     .Placeholder(Resource.Drawable.placeholderEvent)
                 .Into(detailsDp);
                }
            }
            return 0;
        }

        /// <summary>
        /// Being async void, it hands control back to OnCreate at its first await, so
        /// setOnClickListener runs while the event is still loading.
        /// </summary>
        private async void init()
        {
            gifholder = FindViewById<LinearLayout>(Resource.Id.gifholder);
            gifContainer = FindViewById<WebView>(Resource.Id.gifContainer);
            // The animated gif from assets acts as the loading screen until setDp completes.
            gifContainer.LoadUrl("file:///android_asset/background.gif");
            gifContainer.SetBackgroundColor(Resources.GetColor(Resource.Color.overlayColor));
            gifContainer.Settings.LoadWithOverviewMode = true;
            gifContainer.Settings.UseWideViewPort = true;
            progressBar = FindViewById<ProgressBar>(Resource.Id.progress);

            detailsDp = FindViewById<ImageView>(Resource.Id.details_dp);
            recommendImg = FindViewById<ImageView>(Resource.Id.recommend_img);

            dpContainer = FindViewById<LinearLayout>(Resource.Id.dp_container);
            readmoreText = FindViewById<TextView>(Resource.Id.readmoreText);
            detailsHeader = FindViewById<TextView>(Resource.Id.details_header);
            detailsText = FindViewById<TextView>(Resource.Id.detailsText);
            detailsdateText = FindViewById<TextView>(Resource.Id.detailsdateText);
            distance = FindViewById<TextView>(Resource.Id.distance_info);
            recommends = FindViewById<TextView>(Resource.Id.recommend_info);
            recommendText = FindViewById<TextView>(Resource.Id.recommend);
            scrollContainer = FindViewById<ScrollView>(Resource.Id.scroll_container);

            Tab1 = FindViewById<LinearLayout>(Resource.Id.tab_call_container);
            Tab2 = FindViewById<LinearLayout>(Resource.Id.tab_route_container);
            Tab3 = FindViewById<LinearLayout>(Resource.Id.tab_share_container);

            divider1 = FindViewById<LinearLayout>(Resource.Id.divider1);
            tabContainer = FindViewById<LinearLayout>(Resource.Id.tab_container);

            await setDp();
            // Loading a blank page stops the gif before the loading views are hidden and the
            // content is shown.
            gifContainer.LoadUrl("about:blank");
            gifholder.Visibility = ViewStates.Gone;
            gifContainer.Visibility = ViewStates.Gone;
            progressBar.Visibility = ViewStates.Gone;
            scrollContainer.Visibility = ViewStates.Visible;

            detailsHeader.Text = Events.eventDetails.title;
            var validation = Validation.getInstance(this);

            // Dates are built as day/month/year without padding, e.g. 5/3/2017, before convertDate
            // formats them.
            string date = validation.convertDate(Events.eventDetails.startDate.Day + "/" + Events.eventDetails.startDate.Month + "/" + Events.eventDetails.startDate.Year);
            string endDate = validation.convertDate(Events.eventDetails.endDate.Day + "/" + Events.eventDetails.endDate.Month + "/" + Events.eventDetails.endDate.Year);

            // A single-day event shows one date; otherwise the two dates are joined with " - ".
            if (!date.Equals(endDate))
            {
                date = date + " - " + endDate;
            }

            detailsdateText.Text = date;
            // aboutEventEn holds HTML, which is rendered into styled spans instead of being shown
            // as raw markup.
            detailsText.SetText(Html.FromHtml(Events.eventDetails.aboutEventEn), TextView.BufferType.Spannable);

            // Distance appears only when a location fix exists and is rounded up to whole metres,
            // e.g. 12.3 becomes "13 m".
            if (CurrentLocation.myLocation != null)
            {
                distance.Text = string.Format("{0} m", Math.Ceiling(Validation.getInstance(this).DistanceInMetres(CurrentLocation.myLocation.Latitude,
                                   CurrentLocation.myLocation.Longitude, Events.eventDetails.latitude,
                                   Events.eventDetails.longitude)));
            }
            readmoreText.Visibility = ViewStates.Visible;
            recommends.Text = Events.eventDetails.recommendedCount.ToString();
            // The label starts in its unrecommended form and switches only when the loaded event
            // is already recommended.
            recommendText.Text = "RECOMMEND";
            recommendText.SetTextColor(Resources.GetColor(Resource.Color.primary));
            if (Events.eventDetails.isRecommended)
            {
                recommendText.Text = "RECOMMENDED";
                recommendText.SetTextColor(Resources.GetColor(Resource.Color.white));
            }
        }



        /// <summary>
        /// Relies on init having assigned these fields before its first await, which it does.
        /// </summary>
        private void setOnClickListener()
        {
            readmoreText.SetOnClickListener(this);
            dpContainer.SetOnClickListener(this);
            Tab1.SetOnClickListener(this);
            Tab2.SetOnClickListener(this);
            Tab3.SetOnClickListener(this);        
        }

        protected override void setActionBar()
        {
            // A transparent bar with a white back icon, unlike the white bar on the dashboard.
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Color.transparent));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back_white);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                // Goes back and replaces the default transition with the grow and shrink fade
                // animations.
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.abc_grow_fade_in_from_bottom, Resource.Animation.abc_shrink_fade_out_from_bottom);
            }
            return true;
        }

        /// <summary>
        /// Each tab maps to its action by id: tab_call shares the screen, tab_share opens the map,
        /// and tab_route recommends the event.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.dp_container:
                    // No extras are attached; setDp has already placed the images in the static
                    // EventDetailsImages.
                    Intent fullscreenIntent = new Intent(this, typeof(FullScreenActivity));
                    StartActivity(fullscreenIntent);
                    break;
                case Resource.Id.tab_call_container:
                    StrorageAccess();
                    break;
                case Resource.Id.tab_share_container:
                    Intent mapIntent = new Intent(this, typeof(MapActivity));
                    mapIntent.PutExtra("fromPage", "DetailsPage");
                    StartActivity(mapIntent);
                    break;
                case Resource.Id.tab_route_container:
                    PhoneAccess();
                    break;
                case Resource.Id.readmoreText:
                    // The branch depends on the label text itself: "read more" expands to 250
                    // lines, and any other text collapses to 7.
                    if (readmoreText.Text.Equals("read more"))
                    {
                        detailsText.SetMaxLines(250);                        
                        readmoreText.Text = "read less";
                    }
                    else
                    {
                        detailsText.SetMaxLines(7);
                        readmoreText.Text = "read more";
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
        }

        /// <summary>
        /// The request codes match those used below, 0 from StrorageAccess and 1 from PhoneAccess,
        /// and a denied or empty result does nothing. Code 1 is also the code BaseActivity.OnCreate
        /// uses for its startup READ_PHONE_STATE request, so a grant of that request also reaches
        /// case 1.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case 0:
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {                       
                        StrorageAccess();
                    }
                    break;
                case 1:
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        recommendThisEvent();
                    }

                    break;
            }
        }


        /// <summary>
        /// Below M, storage permissions are granted at install, so the screen is shared directly;
        /// otherwise sharing waits for a grant and is retried from OnRequestPermissionsResult.
        /// </summary>
        private void StrorageAccess()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                Share.shareScreen(this);
            }
            else
            {

                // The check uses the read permission alone, while the request asks for read and
                // write together.
                permission = "android.permission.READ_EXTERNAL_STORAGE";
                if (CheckCallingOrSelfPermission(permission) != Permission.Granted)
                {
                    string[] permissions = {
                        "android.permission.READ_EXTERNAL_STORAGE",
                        "android.permission.WRITE_EXTERNAL_STORAGE"
                        };
                    ActivityCompat.RequestPermissions(this, permissions, 0);
                    return;
                }
                Share.shareScreen(this);
            }

        }


        /// <summary>
        /// Same pattern as StrorageAccess, using READ_PHONE_STATE and request code 1, with
        /// recommendThisEvent as the action that is retried after a grant.
        /// </summary>
        private void PhoneAccess() {

            permission = "android.permission.READ_PHONE_STATE";
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                recommendThisEvent();

            }
            else
            {
                if (CheckCallingOrSelfPermission(permission) != Permission.Granted)
                {
                    string[] permissions = {
                        "android.permission.READ_PHONE_STATE"
                        };
                    ActivityCompat.RequestPermissions(this, 
                        permissions, 1);
                    return;
                }

                recommendThisEvent();
            }
        }

        /// <summary>
        /// Toggles the recommendation: the label changes at once, the server call runs, and on
        /// failure the label and colour are restored; the stored flag and count change only on
        /// success.
        /// </summary>
        async void recommendThisEvent()
        {
            // Uses the Facebook id when one is stored, otherwise the device id.
            string userid = Validation.getInstance(this).FacebookId == null ? Validation.getInstance(this).GetDeviceID(this) : Validation.getInstance(this).FacebookId;

            
            if (Events.eventDetails.isRecommended == true)
            {
                // recommendClicked covers the whole request and is cleared on both success and
                // failure.
                if (!recommendClicked)
                {
                    recommendClicked = true;
                    recommendText.Text = "RECOMMEND";
                    var animation = LoadAnimation.Bounce();
                    // The colour change waits for the bounce to end, while the text changes
                    // immediately.
                    animation.AnimationEnd += delegate(object sender, Animation.AnimationEndEventArgs e)
                    {
                        recommendText.SetTextColor(Resources.GetColor(Resource.Color.primary));
                    };
                    recommendText.StartAnimation(animation);
                                              
					// ConfigureAwait(false) lets the continuation run off the UI thread, which is
					// why every view update after this line goes through RunOnUiThread.
					var isSuccess = await DataPool.getInstance(this).unRecommend(userid, Events.eventDetails.id).ConfigureAwait(false);

                    if (isSuccess)
                    {
                        Events.eventDetails.isRecommended = false;
                        // The pre-decrement changes the stored count before it is shown, e.g. 5
                        // becomes 4 and "4" is displayed.
                        RunOnUiThread(() => recommends.Text = (--Events.eventDetails.recommendedCount).ToString());
                        recommendClicked = false;
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            // Stops the bounce and puts back the recommended label and white
                            // colour.
                            recommendText.ClearAnimation();
                            recommendText.Text = "RECOMMENDED";
                            recommendText.SetTextColor(Resources.GetColor(Resource.Color.white));
                        });
                        recommendClicked = false;
                    }

                }
            }
            else
            {
                if (!recommendClicked)
                {
                    recommendClicked = true;

                    recommendText.Text = "RECOMMENDED";
                    var animation = LoadAnimation.Bounce();
                    animation.AnimationEnd += delegate(object sender, Animation.AnimationEndEventArgs e)
                    {
                        recommendText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    };
                    recommendText.StartAnimation(animation);

					// Same flow in the other direction; on success the count is pre-incremented,
					// e.g. 5 becomes 6.
					var isSuccess = await DataPool.getInstance(this).Recommend(userid, Events.eventDetails.id).ConfigureAwait(false);

                    if (isSuccess)
                    {
                        Events.eventDetails.isRecommended = true;
                       RunOnUiThread(() => recommends.Text = (++Events.eventDetails.recommendedCount).ToString());
                       recommendClicked = false;
                    }                    
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            recommendText.ClearAnimation();
                            recommendText.Text = "RECOMMEND";
                            recommendText.SetTextColor(Resources.GetColor(Resource.Color.primary));
                        });
                        recommendClicked = false;
                    }
                }
            }            

        }
    }
}
