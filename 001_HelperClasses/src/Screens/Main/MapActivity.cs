/*
 * Shows events on a Google map, and a marker tap fills a pop-up with the event's image, dates,
 * intro, distance and recommend count. OnCreate looks up the views and then asks for the map
 * asynchronously. OnMapReady picks single-event mode when fromPage is "DetailsPage"; otherwise it
 * draws all of Events.eventsList, joined into a closed route when a routeId extra is present.
 * Location updates start from OnResume once permission and GPS allow. They are kept in the shared
 * CurrentLocation.myLocation, which the distance text reads. Tapping an info window hands
 * navigation to the Google Maps app.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using WELMERIX;
using Newtonsoft.Json;
using Square.Picasso;
using System.Linq;
using System.Runtime;
using System.Globalization;
namespace GARVILIO
{
    // ------------------------ Google Maps ------------------------ // 

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeWhite")]
    public class MapActivity : BaseActivity, ILocationListener, IOnMapReadyCallback, View.IOnClickListener, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        private GoogleMap mMap;
        LinearLayout infoPopUp;
        LinearLayout imageContainer;

        private ImageView image;
        string fromPage;
        /// <summary>
        /// position is the eventsList index of the last tapped marker and is read when the pop-up
        /// is clicked. RouteId is -1 when the intent has no routeId.
        /// </summary>
        int position; int RouteId;
        TextView textHeader;
        TextView textHeaderDate;
        TextView textFooter;
        TextView distance;
        TextView recommends;

        string Provider;

        bool statusOfGPS;

        /// <summary>
        /// Becomes true only after InitializeLocationManager runs. Until then every OnResume
        /// retries the location setup, for example after the user returns from the permission
        /// prompt or from the settings screen.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Fetched from the system on every access, not cached.
        /// </summary>
        private LocationManager locMgr { get { return GetSystemService(Context.LocationService) as LocationManager; } }

        protected override void OnResume()
        {
            base.OnResume();
            if (loaded == false) LocationManagerSetup();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters this listener so OnLocationChanged stops being called after the activity
            // is gone.
            locMgr.RemoveUpdates(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // init must come first. It looks up the pop-up views that OnMapReady and the marker
            // handlers write to, and setOnClickListener needs infoPopUp.
            init();
            setUpMap();
            setOnClickListener();
        }

        private void init()
        {
            fromPage = Intent.GetStringExtra("fromPage");
            RouteId = Intent.GetIntExtra("routeId", -1);

            infoPopUp = FindViewById<LinearLayout>(Resource.Id.infoPopUp);
            textHeader = FindViewById<TextView>(Resource.Id.textHeader);
            textHeaderDate = FindViewById<TextView>(Resource.Id.textHeaderDate);
            textFooter = FindViewById<TextView>(Resource.Id.textFooter);
            distance = FindViewById<TextView>(Resource.Id.distance);
            recommends = FindViewById<TextView>(Resource.Id.recommends);

            imageContainer = FindViewById<LinearLayout>(Resource.Id.imageContainer);

            // The image view is created in code and fills imageContainer. Both map modes load
            // pictures into it with Picasso.
            image = new ImageView(this);
            image.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            imageContainer.AddView(image);
        }

        private void setOnClickListener()
        {
            infoPopUp.SetOnClickListener(this);
        }

        protected override int LayoutResource { get { return Resource.Layout.map_page; } }

        protected override void setActionBar()
        {
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.menu_shape));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_24dp);
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.infoPopUp)
            {
                // In single-event mode the map was opened from the details screen, so going back
                // returns there instead of starting another DetailsActivity.
                if (fromPage.Equals("DetailsPage")) OnBackPressed();
                else
                {
                    Intent intent = new Intent(this, typeof(DetailsActivity));
                    // position holds the index from the last marker tap in loadEvents.
                    intent.PutExtra("Id", Events.eventsList[position].id);
                    intent.PutExtra("ImageUrl", Events.eventsList[position].imageUrl);
                    StartActivity(intent);
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }
            // Reports every menu item as handled, not only Home.
            return true;
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Each fix from the provider chosen in InitializeLocationManager is stored in this
            // shared field. The pop-up's distance text reads it.
            CurrentLocation.myLocation = location;
        }

        public void OnProviderDisabled(string provider) { }

        public void OnProviderEnabled(string provider) { }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras) { }

        public void OnMapReady(GoogleMap googleMap)
        {
            mMap = googleMap;

            permission = Android.Manifest.Permission.AccessFineLocation;
            LatLng center = new LatLng(51.4333, 5.4833);

            // The my-location layer is enabled only if fine location is already granted at this
            // moment. OnRequestPermissionsResult does not enable it later.
            if (CheckCallingOrSelfPermission(permission) == Android.Content.PM.Permission.Granted)
            {
                mMap.MyLocationEnabled = true;
            }
            // Fixed starting view at zoom 13. In single-event mode, loadEvent re-centres on its
            // event right after.
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(center, 13));

            if (fromPage.Equals("DetailsPage")) loadEvent();
            else loadEvents();
        }

        public void setUpMap()
        {
            // GetMapAsync calls OnMapReady on this activity when the map is ready. The null check
            // skips the request if a map is already held.
            if (mMap == null) ((MapFragment)FragmentManager.FindFragmentById(Resource.Id.map)).GetMapAsync(this);
        }

        private void loadEvents()
        {
            double latitude = 0;
            double longitude = 0;

            // With a route, markers get the title "Go here" and a polyline joins them in list
            // order. The start point is appended again to close the loop: events A, B, C give the
            // line A, B, C, A.
            if (RouteId >= 0)
            {
                PolylineOptions polylineOptions = new PolylineOptions(); polylineOptions.InvokeColor((int)Android.Graphics.Color.Rgb(53, 50, 251));
                foreach (var item in Events.eventsList)
                {
                    // Zero for both coordinates means no start point has been captured yet. So the
                    // first event not lying exactly at 0,0 becomes the closing point.
                    if (latitude == 0 && longitude == 0)
                    {
                        latitude = item.latitude;
                        longitude = item.longitude;
                    }
                    polylineOptions.Add(new LatLng(item.latitude, item.longitude));
                    mMap.AddMarker(new MarkerOptions()
                        .SetPosition(new Android.Gms.Maps.Model.LatLng(item.latitude, item.longitude))
                        .SetTitle("Go here")
                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Mipmap.ic_navigation_marker)));
                }
                polylineOptions.Add(new LatLng(latitude, longitude));

                mMap.AddPolyline(polylineOptions);
            }
            else
            {
                foreach (var item in Events.eventsList)
                {
                    mMap.AddMarker(new MarkerOptions()
                        .SetPosition(new Android.Gms.Maps.Model.LatLng(item.latitude, item.longitude))
                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Mipmap.ic_navigation_marker)));
                }
            }
            
            // These handlers are attached once, after every marker exists, and serve all markers.
            mMap.MarkerClick += (object sender, GoogleMap.MarkerClickEventArgs e) => {
                e.Marker.ShowInfoWindow();
                mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(e.Marker.Position.Latitude, e.Marker.Position.Longitude), 13));
                // The pop-up slides in only when it is hidden. If it is already showing, only its
                // contents are replaced.
                if (infoPopUp.Visibility != ViewStates.Visible)
                {
                    infoPopUp.Visibility = ViewStates.Visible;
                    infoPopUp.StartAnimation(LoadAnimation.BottomUp());
                }

                // The index is read from the marker id after its 'm', so "m3" gives 3. It lines up
                // with eventsList because one marker was added per event, in list order.
                position = Convert.ToInt32(e.Marker.Id.Split('m')[1]);
                Picasso.With(this)
                    .Load(Events.eventsList[position].imageUrl)
                    .Fit()
                    .Transform(new HelperClass.CropSquareRoundCornerTransformation(20))
                    .Placeholder(Resource.Drawable.noimages)
                    .Into(image);

                Validation validation = Validation.getInstance(this);
                // Dates go to convertDate as day/month/year without zero padding, the same shape
                // loadEvent builds with "d/M/yyyy".
                string start = validation.convertDate(Events.eventsList[position].startDate.Day + "/" + Events.eventsList[position].startDate.Month + "/" + Events.eventsList[position].startDate.Year);
                string end = validation.convertDate(Events.eventsList[position].endDate.Day + "/" + Events.eventsList[position].endDate.Month + "/" + Events.eventsList[position].endDate.Year);

                // A single-day event shows one date; otherwise the text is "start - end".
                if (!start.Equals(end)) start += " - " + end;

                textHeader.Text = Events.eventsList[position].title;
                textHeaderDate.Text = start;
                textFooter.Text = Events.eventsList[position].introEn;

                // Ceiling rounds the distance up to whole metres, so 412.2 becomes "413 m". With
                // no location fix yet the text is "0 m".
                if (CurrentLocation.myLocation != null)
                    distance.Text = string.Format("{0} {1}", Math.Ceiling(Validation.getInstance(this).DistanceInMetres(CurrentLocation.myLocation.Latitude, CurrentLocation.myLocation.Longitude, Events.eventsList[position].latitude, Events.eventsList[position].longitude)), "m");
                else
                    distance.Text = "0 m";
                recommends.Text = Events.eventsList[position].recommendedCount.ToString();
            };
            mMap.MapClick += (object sender, GoogleMap.MapClickEventArgs e) => {
                if (infoPopUp.Visibility != ViewStates.Gone)
                {
                    // The pop-up stays visible while it slides down and becomes Gone only when the
                    // animation ends, so the slide can be seen.
                    Animation anim = LoadAnimation.BottomDown();
                    infoPopUp.StartAnimation(anim);
                    anim.AnimationEnd += (object send, Animation.AnimationEndEventArgs e1) => {
                        infoPopUp.Visibility = ViewStates.Gone;
                    };
                }
            };
            mMap.InfoWindowClick += (object sender, GoogleMap.InfoWindowClickEventArgs e) => {
                // A google.navigation URI, restricted to the Google Maps package, starts
                // navigation to the tapped marker's position.
                Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + e.Marker.Position.Latitude + "," + e.Marker.Position.Longitude);
                Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
                mapIntent.SetPackage("com.google.android.apps.maps");
                StartActivity(mapIntent);
            };
        }

        private void loadEvent()
        {
            // Finds the event whose id matches Events.eventDetails.id.
            ddwevent ddwevent = Events.eventsList.FirstOrDefault(x => x.id == Events.eventDetails.id);

            LatLng center = new LatLng(ddwevent.latitude, ddwevent.longitude);
            mMap.AddMarker(new MarkerOptions()
                        .SetPosition(center)
                        .SetTitle("Go here")
                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Mipmap.ic_navigation_marker)));
            mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(center, 13));
            // In this mode the pop-up is filled at once without waiting for a tap, and it appears
            // without the slide-in animation.
            infoPopUp.Visibility = ViewStates.Visible;

            // Uses a plain square crop here, unlike the rounded-corner crop in list mode.
            Picasso.With(this)
                .Load(ddwevent.imageUrl)
                .Fit()
                .Transform(new CropSquareTransformation())
                .Placeholder(Resource.Drawable.noimages)
                .Into(image);

            Validation validation = Validation.getInstance(this);
            // Invariant culture keeps the "d/M/yyyy" text free of the device's calendar and digit
            // settings.
            string start = validation.convertDate(ddwevent.startDate.ToString("d/M/yyyy", CultureInfo.InvariantCulture));
            string end = validation.convertDate(ddwevent.endDate.ToString("d/M/yyyy", CultureInfo.InvariantCulture));

            if (!start.Equals(end)) start += " - " + end;

            textHeader.Text = ddwevent.title.Trim();
            textHeaderDate.Text = start;
            textFooter.Text = ddwevent.introEn.Trim();

            if (CurrentLocation.myLocation != null)
                distance.Text = string.Format("{0} {1}", Math.Ceiling(Validation.getInstance(this).DistanceInMetres(CurrentLocation.myLocation.Latitude, CurrentLocation.myLocation.Longitude, ddwevent.latitude, ddwevent.longitude)), "m");
            else
                distance.Text = "0 m";
            recommends.Text = ddwevent.recommendedCount.ToString();

            // A marker tap here only shows its info window. No MapClick handler is attached, so
            // the pop-up stays open.
            mMap.MarkerClick += (object sender, GoogleMap.MarkerClickEventArgs e) => {
                e.Marker.ShowInfoWindow();
            };
            mMap.InfoWindowClick += (object sender, GoogleMap.InfoWindowClickEventArgs e) => {
                Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + e.Marker.Position.Latitude + "," + e.Marker.Position.Longitude);
                Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
                mapIntent.SetPackage("com.google.android.apps.maps");
                StartActivity(mapIntent);
            };
        }

        private void LocationManagerSetup()
        {
            // Reset so OnResume retries unless InitializeLocationManager finishes below.
            loaded = false;

            permission = Android.Manifest.Permission.AccessFineLocation;
            statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);
            Provider = LocationManager.GpsProvider;

            // Before Android 6.0, location permission is granted at install time, so only the GPS
            // state matters.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                if (statusOfGPS) InitializeLocationManager();
            }
            else
            {
                if (CheckCallingOrSelfPermission(permission) != Android.Content.PM.Permission.Granted)
                {
                    string[] permissions = {
                        Android.Manifest.Permission.AccessCoarseLocation,
                        Android.Manifest.Permission.AccessFineLocation
                           };
                    // The request is asynchronous, and its answer arrives in
                    // OnRequestPermissionsResult under request code 1. The lines below run
                    // straight after asking.
                    ActivityCompat.RequestPermissions(this, permissions, 1);

                    statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);
                    if (statusOfGPS) InitializeLocationManager();
                }
                else
                {
                    if (statusOfGPS) InitializeLocationManager();
                    else
                    {
                        // The prompt to turn on GPS appears only when activeConnection reports a
                        // live connection. Otherwise nothing happens until the next OnResume.
                        if (activeConnection != null && activeConnection.IsConnected)
                        {
                            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                            dialog.SetTitle("You need to turn on your GPS.");
                            dialog.SetNegativeButton("CANCEL", (sender, e1) => { });
                            dialog.SetPositiveButton("OK", (senderAlert1, args1) =>
                            {
                                // OK opens the system location settings. Coming back resumes the
                                // activity, and OnResume runs this setup again because loaded is
                                // still false.
                                StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                            });

                            dialog.Show();
                        }
                    }
                }
            }
        }

        void InitializeLocationManager()
        {
            // Asks for a fine-accuracy, high-power provider. GetBestProvider picks among enabled
            // providers, replacing the GPS name set earlier, or returns null if none fits.
            Criteria locationCriteria = new Criteria()
            {
                Accuracy = Accuracy.Fine,
                PowerRequirement = Power.High
            };
            Provider = locMgr.GetBestProvider(locationCriteria, true);

            if (Provider != null)
            {
                // Updates reach OnLocationChanged at most every 2000 ms, and only after the device
                // moves at least 1 metre.
                locMgr.RequestLocationUpdates(Provider, 2000, 1, this);
            }
            // Set even when no provider was found, so OnResume will not retry in that case.
            loaded = true;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Continues only for request code 1 when the first requested permission, coarse
            // location, is granted. A denial leaves loaded false, so the next OnResume asks again.
            if (requestCode == 1 && grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
            {
                statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);

                if (statusOfGPS) InitializeLocationManager();
                else
                {
                    if (activeConnection != null && activeConnection.IsConnected)
                    {
                        Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                        dialog.SetTitle("You need to turn on your GPS.");
                        dialog.SetNegativeButton("CANCEL", (sender, e) => { });
                        dialog.SetPositiveButton("OK", (senderAlert1, args1) =>
                        {
                            StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                        });

                        dialog.Show();
                    }
                }
            }
        }
    }
}
