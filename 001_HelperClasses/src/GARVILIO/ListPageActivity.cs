/*
 * Shows a list of events for one page type or one route, fetched asynchronously with a filter
 * dictionary built from shared filter state and the device location. OnCreate sets up location
 * tracking, then init binds views, reads the PageType and routeId extras and calls refreshList.
 * refreshList builds filterDict and hands it to setupList, which picks the DataPool query by
 * PageType and fills the ListView. Location callbacks store the latest fix in the shared
 * CurrentLocation.myLocation, which later refreshes read. The public static reload flag makes the
 * next OnResume rebuild the list, and the sort panel switches between location-based and
 * today's-date queries.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using Android.Text;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views.Animations;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Locations;
using Android.Content.PM;
using Android.Webkit;
using System.Globalization;

namespace GARVILIO
{
    [Activity(Label = "", Theme = "@style/AppThemeWhite",ScreenOrientation= ScreenOrientation.Portrait)]
    public class ListPageActivity : BaseActivity, View.IOnClickListener, ILocationListener, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Shared static selection state; cleared in OnCreate for non-search pages, and by
        /// validatePage and OnCreateOptionsMenu when no route id was passed.
        /// </summary>
        public static int[] selectedFilters = null;
        /// <summary>
        /// Chooses the refreshList branch: true sends the current coordinates, false sends empty
        /// coordinates and today's date. Sort1 sets it true and Sort2 sets it false.
        /// </summary>
        private Boolean showByNearMe = true;
        /// <summary>
        /// Working copy passed to the DataPool queries and rebuilt by each refreshList. It is a
        /// separate instance from FilterActivity.filterDict, so edits here leave the shared
        /// dictionary unchanged.
        /// </summary>
        public Dictionary<string, string> filterDict = null;
        /// <summary>
        /// Read from the "PageType" extra in init. It is matched against literal strings, and a
        /// value matching no case falls through to the route query in setupList.
        /// </summary>
        private string PageType;
        /// <summary>
        /// -1 when the "routeId" extra is absent; any other value marks a page listing one route's
        /// events.
        /// </summary>
        private int RouteId;
        private ListView list;
        private ListAdapter listadapter;
        private ProgressBar progressBar;
        private LinearLayout Tab1;
        private LinearLayout Tab3, divider1, divider2, tabContainer, sortContainer, Sort1, Sort2, gifholder;
        private RelativeLayout Tab2;
        private ImageView sortImage1, sortImage2, filterImage;
        private TextView nodata, Happeningnow, Aroundme;
        private Boolean showSort = false;
        /// <summary>
        /// Checked and reset in OnResume; when true, the list is hidden and rebuilt.
        /// </summary>
        public static bool reload = false;
        /// <summary>
        /// Set true when setupList finishes and false when a sort option starts a refresh, so Sort1
        /// and Sort2 taps during a load are ignored.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// Captured in OnCreateOptionsMenu and null until the menu exists, which is why setupList
        /// uses null-conditional calls on filter.
        /// </summary>
        private IMenuItem filter,sort;

        /// <summary>
        /// Looked up from the system service on every access rather than cached.
        /// </summary>
        private LocationManager locMgr { get { return GetSystemService(Context.LocationService) as LocationManager; } }
        private string Provider;
        WebView gifContainer;
        /// <summary>
        /// Whether the GPS provider was enabled when it was last checked.
        /// </summary>
        bool statusOfGPS;

        protected override void OnResume()
        {
            base.OnResume();
            // Updates are removed in OnPause, so they are requested again on every return,
            // provided fine-location permission is held.
            if (CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted) InitializeLocationManager();

            if(reload)
            {
                // Cleared first so that one request causes exactly one rebuild.
                reload = false;
                list.Visibility = ViewStates.Gone;

                refreshList();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Collapses an open sort panel on leaving. Its visibility becomes Gone only once the
            // slide-up animation ends.
            if (sortContainer.Visibility != ViewStates.Gone)
            {
                showSort = false;
                Animation animation = LoadAnimation.SlideUp();

                sortContainer.StartAnimation(animation);

                animation.AnimationEnd += (sender, e) =>
                {
                    sortContainer.Visibility = ViewStates.Gone;
                    
                };
            }
            // Stops location updates to this listener while paused; OnResume requests them again.
            locMgr.RemoveUpdates(this);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Runs before init, so the permission request and any location provider are set up
            // before the first refreshList reads CurrentLocation.
            LocationManagerSetup();
            init();

            // Needs PageType, which init has just set. This clearing happens after init's first
            // refreshList, so that first query used the filter state present on arrival, and later
            // refreshes see the cleared state.
            if (!PageType.Equals("SEARCH"))
            {
                FilterActivity.filterDict = null;
                FilterActivity.searchValue = null;
                selectedFilters = null;
            }
        }

        private void init()
        {
            gifholder = FindViewById<LinearLayout>(Resource.Id.gifholder);
            gifContainer = FindViewById<WebView>(Resource.Id.backgroundgif);
            // Wide viewport with overview mode scales the bundled GIF to the WebView width. It
            // serves as the loading animation shown and hidden by setupList.
            gifContainer.Settings.LoadWithOverviewMode = true;
            gifContainer.Settings.UseWideViewPort = true;
            this.gifContainer.SetScrollContainer(false);
            gifContainer.LoadUrl("file:///android_asset/background.gif");
            gifContainer.SetBackgroundColor(Resources.GetColor(Resource.Color.gif_background));

            // The extras must be read before refreshList, because setupList switches on PageType
            // and RouteId.
            PageType = Intent.GetStringExtra("PageType");
            RouteId = Intent.GetIntExtra("routeId", -1);
            list = FindViewById<ListView>(Resource.Id.listinglist);
            progressBar = FindViewById<ProgressBar>(Resource.Id.loadingProgress);
            Tab2 = FindViewById<RelativeLayout>(Resource.Id.Tab2);
            Tab3 = FindViewById<LinearLayout>(Resource.Id.Tab3);
            Sort1 = FindViewById<LinearLayout>(Resource.Id.Sort1);
            Sort2 = FindViewById<LinearLayout>(Resource.Id.Sort2);
            sortImage1 = FindViewById<ImageView>(Resource.Id.sortImage1);
            sortImage2 = FindViewById<ImageView>(Resource.Id.sortImage2);
            filterImage = FindViewById<ImageView>(Resource.Id.filterImage);
            tabContainer = FindViewById<LinearLayout>(Resource.Id.tabContainer);
            sortContainer = FindViewById<LinearLayout>(Resource.Id.sortContainer);
            nodata = FindViewById<TextView>(Resource.Id.textShowNoData);
            Happeningnow = FindViewById<TextView>(Resource.Id.Happeningnow);
            Aroundme = FindViewById<TextView>(Resource.Id.Aroundme);
           
            // The fetch starts before validatePage adjusts the tabs; setupList is async, so the
            // tab visibility is usually settled before the results arrive.
            refreshList();
            validatePage();
        }

        private void validatePage()
        {
            // HAPPENING NOW and AROUND ME hide the tab row, and EXHIBITIONS and FOOD AND DRINKS
            // keep it. Every other page type hides the tabs when a route id was given, and
            // otherwise clears the shared filter selection.
            switch (PageType)
            {
                case "HAPPENING NOW":
                case "AROUND ME":
                    tabContainer.Visibility = ViewStates.Gone;
                    return;
                case "EXHIBITIONS":
                case "FOOD AND DRINKS":
                    break;
                default:
                    if (RouteId != -1)
                        tabContainer.Visibility = ViewStates.Gone;
                    else
                        selectedFilters = null;
                    break;
            }
        }

        private void setOnClickListener()
        {
            // Attached after each completed load in setupList, so the tabs and sort options
            // respond only once data has arrived. Calling it again just sets the same listener.
            Tab2.SetOnClickListener(this);
            Tab3.SetOnClickListener(this);
            Sort1.SetOnClickListener(this);
            Sort2.SetOnClickListener(this);
        }

        void refreshList()
        {           
            // Copies FilterActivity.filterDict when it has entries and otherwise starts empty.
            // Working on a copy keeps the location and date edits below out of the shared
            // dictionary.
            filterDict = (FilterActivity.filterDict != null) 
                ? (FilterActivity.filterDict.Count == 0) 
                ? new Dictionary<string, string>() : new Dictionary<string, string>(FilterActivity.filterDict) : new Dictionary<string, string>();
            
            // Near-me mode overwrites lat and long with invariant-culture strings, so a latitude
            // of 12.5 is sent as "12.5" even under a comma-decimal locale. It also blanks range
            // and adds an empty date only when none exists. With no location fix yet, none of
            // these keys are added.
            if (showByNearMe)
            {
                if (CurrentLocation.myLocation != null)
                {
                    if (!filterDict.ContainsKey("lat"))                    
                        filterDict.Add("lat", CurrentLocation.myLocation.Latitude.ToString(CultureInfo.InvariantCulture));                    
                    else
                        filterDict["lat"] = CurrentLocation.myLocation.Latitude.ToString(CultureInfo.InvariantCulture);
                    
                    if (!filterDict.ContainsKey("long")) 
                        filterDict.Add("long", CurrentLocation.myLocation.Longitude.ToString(CultureInfo.InvariantCulture));                    
                    else
                        filterDict["long"] = CurrentLocation.myLocation.Longitude.ToString(CultureInfo.InvariantCulture);
                    
                    if (!filterDict.ContainsKey("range"))  
                        filterDict.Add("range", "");                    
                    else
                        filterDict["range"] = "";
                    
                    if (!filterDict.ContainsKey("date"))  
                        filterDict.Add("date", "");                    
                }
            }
            else
            {
                // Date mode blanks lat, long and range, and sets date to the current local date
                // formatted as a four-digit year, two-digit month and two-digit day separated by
                // hyphens.
                if (!filterDict.ContainsKey("lat"))
                    filterDict.Add("lat", "");
                else
                    filterDict["lat"] = "";

                if (!filterDict.ContainsKey("long"))
                    filterDict.Add("long", "");
                else
                    filterDict["long"] = "";

                if (!filterDict.ContainsKey("range"))
                    filterDict.Add("range", "");
                else
                    filterDict["range"] = "";

                if (!filterDict.ContainsKey("date"))
                    filterDict.Add("date", DateTime.Now.ToString("yyyy-MM-dd"));
                else
                    filterDict["date"] = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // setupList is async void, so refreshList returns before the fetch completes.
            setupList();
        }
        
        public async void setupList()
        {
            // Hides the list and shows the GIF while the query is awaited.
            list.Visibility = ViewStates.Gone;
            gifContainer.LoadUrl("file:///android_asset/background.gif");
            gifholder.Visibility = ViewStates.Visible;
            gifContainer.Visibility = ViewStates.Visible;

            // Each case stores its result in the shared Events.eventsList, which the adapter is
            // then built from. HAPPENING NOW and AROUND ME ignore filterDict. AROUND ME without a
            // location fix sets null and so shows the no-data text.
            switch (PageType)
            {
                case "EXHIBITIONS":
                    Events.eventsList = await (DataPool.getInstance(this)).getEvents(filterDict);
                    break;
                case "ACTIVITIES":
                    Events.eventsList = await (DataPool.getInstance(this)).getActivities(filterDict);
                    break;
                case "GARVILIO MUSIC":
                    Events.eventsList = await (DataPool.getInstance(this)).getGARVILIOMusics(filterDict);
                    break;
                case "FOOD AND DRINKS":
                    Events.eventsList = await (DataPool.getInstance(this)).getFoods(filterDict);
                    break;
                case "HAPPENING NOW":
                    Events.eventsList = await DataPool.getInstance(this).getHappeningNow();
                    break;
                case "AROUND ME":
                    if (CurrentLocation.myLocation != null)
                        Events.eventsList = await DataPool.getInstance(this).getNearMe(CurrentLocation.myLocation.Latitude, CurrentLocation.myLocation.Longitude);
                    else
                        Events.eventsList = null;
                    break;
                case "SEARCH":
                    Events.eventsList = await (DataPool.getInstance(this)).getSearchList(filterDict, string.Empty);
                    break;
                // Any page type not listed above, including a null one, queries the events of
                // RouteId.
                default:
                    Events.eventsList = await DataPool.getInstance(this).getRouteEvents(RouteId);
                    break;
            }

            // A null or empty result shows the no-data text. In both branches the GIF is dropped
            // by loading about:blank and then hidden.
            if (Events.eventsList != null && Events.eventsList.Count > 0)
            {
                // A new adapter is created on every load rather than reusing the previous one.
                listadapter = new ListAdapter(this, Events.eventsList);
                list.Adapter = listadapter;
                listadapter.NotifyDataSetChanged();

                list.Visibility = ViewStates.Visible;
                nodata.Visibility = ViewStates.Gone;
                progressBar.Visibility = ViewStates.Gone;

                gifContainer.LoadUrl("about:blank");
                gifholder.Visibility = ViewStates.Gone;
                gifContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                nodata.Visibility = ViewStates.Visible;
                progressBar.Visibility = ViewStates.Gone;

                gifContainer.LoadUrl("about:blank");
                gifholder.Visibility = ViewStates.Gone;
                gifContainer.Visibility = ViewStates.Gone;
            }
            // Marks loading as finished so that sort taps are accepted again.
            loaded = true;
            setOnClickListener();
            // The filter icon shows whether the shared filter dictionary has entries. When that
            // dictionary is null, the icon is left as it is.
            if (FilterActivity.filterDict != null)
            {
                if (FilterActivity.filterDict.Count > 0)
                {
                    filter?.SetIcon(Resources.GetDrawable(Resource.Drawable.filtericon_filtered));
                }
                else
                {
                    filter?.SetIcon(Resources.GetDrawable(Resource.Drawable.Filter));
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Always returns true, so every item counts as handled.
            int id = item.ItemId;

            switch(id)
            {
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    break;
                // Opens FilterActivity for this page type. The filters chosen there reach this
                // page when refreshList next copies FilterActivity.filterDict.
                case Resource.Id.itemFilter:
                    Intent intent = new Intent(this, typeof(FilterActivity));
                    intent.PutExtra("FilterOf", PageType);
                    intent.PutExtra("From", "List");
                    this.StartActivity(intent);
                    break;
                case Resource.Id.itemSort:
                    // Only ACTIVITIES and GARVILIO MUSIC use this item to toggle the sort panel.
                    // For other page types, such as route pages where it is titled "Show on map",
                    // it opens MapActivity with the page type and route id.
                    if (PageType == "ACTIVITIES" || PageType == "GARVILIO MUSIC")
                    {
                        // Hiding sets Gone only after the slide-up ends, while showing makes the
                        // panel visible at once with a slide-down.
                        if (showSort)
                        {
                            showSort = false;
                            Animation animation = LoadAnimation.SlideUp();

                            sortContainer.StartAnimation(animation);

                            animation.AnimationEnd += (sender, e) =>
                            {
                                sortContainer.Visibility = ViewStates.Gone;
                                sortContainer.ClearAnimation();
                            };
                        }
                        else
                        {
                            showSort = true;
                            sortContainer.StartAnimation(LoadAnimation.SlideDown());
                            sortContainer.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        Intent intent1 = new Intent(this, typeof(MapActivity));
                        intent1.PutExtra("fromPage", PageType);
                        intent1.PutExtra("routeId", RouteId);
                        this.StartActivity(intent1);
                    }
                    break;
            }

            return true;
        }

        protected override int LayoutResource
        {
            // Supplies this activity's layout resource to the base class.
            get { return Resource.Layout.ListPageTwoTabsLayout; }
        }
        
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_item_filter_and_sort, menu);
            SupportActionBar.Title = PageType;

            // Relies on the menu resource order: item 0 is filter and item 1 is sort.
            filter = menu.GetItem(0);
            sort = menu.GetItem(1);

            if (PageType.Equals("SEARCH"))
            {
                filter.SetVisible(false);
                sort.SetVisible(false);
            }

            // A route page hides filter and turns sort into a map action. The switch below can
            // still override this for specific page types.
            if (RouteId != -1)
            {
                menu.GetItem(0).SetVisible(false);
                menu.GetItem(1).SetVisible(true).SetTitle("Show on map").SetIcon(Resource.Drawable.MapIcon_noBorder);
            }

            // Applied after the search and route rules, so for HAPPENING NOW, AROUND ME,
            // EXHIBITIONS and FOOD AND DRINKS these visibility settings take effect. Unlisted page
            // types also get a blank title.
            switch (PageType)
            {
                case "HAPPENING NOW":
                case "AROUND ME":
                    menu.GetItem(0).SetVisible(false);
                    menu.GetItem(1).SetVisible(false);
                    break;
                case "EXHIBITIONS":
                case "FOOD AND DRINKS":
                    menu.GetItem(0).SetVisible(true);
                    menu.GetItem(1).SetVisible(false);
                    break;
                case "ACTIVITIES":
                case "GARVILIO MUSIC":
                case "SEARCH":
                    if (RouteId != -1)
                        tabContainer.Visibility = ViewStates.Gone;
                    else
                        selectedFilters = null;
                    break;
                default:
                    SupportActionBar.Title = "";
                    if (RouteId != -1)
                        tabContainer.Visibility = ViewStates.Gone;
                    else
                        selectedFilters = null;
                    break;
            }

            return true;
        }

        protected override void setActionBar()
        {
            // Enables the up chevron; its taps arrive as Android.Resource.Id.Home in
            // OnOptionsItemSelected.
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionBarWhiteDrawable));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_chevron_left_black_24dp);
        }
        
        public void OnClick(View v)
        {
            // Captures the current date filter before the branches below change filterDict. It
            // stays null when filterDict is null or has no date key.
            string date = null;
            if (filterDict != null)
            {
                if (filterDict.ContainsKey("date"))
                {
                    filterDict.TryGetValue("date", out date);
                }
            }

            switch (v.Id)
            {
                // Tab2 and Tab3 perform the same actions as the filter and map menu items.
                case Resource.Id.Tab2:
                    Intent intent = new Intent(this, typeof(FilterActivity));
                    intent.PutExtra("FilterOf", PageType);
                    intent.PutExtra("From", "List");
                    this.StartActivity(intent);
                    break;
                case Resource.Id.Tab3:
                    Intent intent1 = new Intent(this, typeof(MapActivity));
                    intent1.PutExtra("fromPage", PageType);
                    intent1.PutExtra("routeId", RouteId);
                    this.StartActivity(intent1);
                    break;
                case Resource.Id.Sort1:
                    // Ignored while a load is pending.
                    if (!loaded) return;

                    showSort = false;

                    // Near-me sort highlights the first label and resets the sort icon. An empty
                    // or missing date is removed and a non-empty one is put back unchanged, then
                    // the list is refreshed with coordinates.
                    showByNearMe = true;
                    Happeningnow.SetTextColor(Resources.GetColor(Resource.Color.colorAccent));
                    Aroundme.SetTextColor(Resources.GetColor(Resource.Color.themeForeground));
                    sort.SetIcon(Resources.GetDrawable(Resource.Drawable.Sort));

                    list.Visibility = ViewStates.Gone;
                    progressBar.Visibility = ViewStates.Gone;

                    loaded = false;

                    if (date == null || date == "")
                    {
                        filterDict.Remove("date");
                    }
                    else
                    {
                        filterDict.Remove("date");
                        filterDict.Add("date", date);
                    }
                    refreshList();

                    // The panel slides up after the refresh has started and becomes Gone when the
                    // animation ends.
                    Animation animation = LoadAnimation.SlideUp();
                    sortContainer.StartAnimation(animation);

                    animation.AnimationEnd += (sender, e) =>
                    {
                        sortContainer.Visibility = ViewStates.Gone;
                        sortContainer.ClearAnimation();
                    };
                    break;
                case Resource.Id.Sort2:
                    if (!loaded) return;

                    showSort = false;

                    // Date sort highlights the second label, sets date to today in the same format
                    // refreshList uses and drops lat and long, then refreshes with showByNearMe
                    // false.
                    showByNearMe = false;

                    Happeningnow.SetTextColor(Resources.GetColor(Resource.Color.themeForeground));
                    Aroundme.SetTextColor(Resources.GetColor(Resource.Color.colorAccent));
                    sort.SetIcon(Resources.GetDrawable(Resource.Drawable.Sort));

                    list.Visibility = ViewStates.Gone;
                    progressBar.Visibility = ViewStates.Gone;

                    loaded = false;

                    if (filterDict.ContainsKey("date"))
                    {
                        filterDict.Remove("date");

                        filterDict.Add("date", DateTime.Now.ToString("yyyy-MM-dd"));
                    }
                    else
                    {
                        filterDict.Add("date", DateTime.Now.ToString("yyyy-MM-dd"));
                    }

                    filterDict.Remove("lat");
                    filterDict.Remove("long");

                    refreshList();

                    Animation animation1 = LoadAnimation.SlideUp();
                    sortContainer.StartAnimation(animation1);

                    animation1.AnimationEnd += (sender, e) =>
                    {
                        sortContainer.Visibility = ViewStates.Gone;
                        sortContainer.ClearAnimation();
                        
                    };
                    break;
            }
        }
        
        private void LocationManagerSetup()
        {
            // Stores the fine-location permission used for the check below.
            permission = Android.Manifest.Permission.AccessFineLocation;
            
            statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);

            Provider = LocationManager.GpsProvider;

            // Below API 23, permissions are granted at install time, so only the GPS status
            // matters.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M) // Below Marshmallow
            {
                if (statusOfGPS)
                {
                    InitializeLocationManager();
                }
            }
            else // Mashmallow & upwards
            {
                if (CheckCallingOrSelfPermission(permission) != Permission.Granted) // permission not granted
                {
                    // Request code 1 is matched in OnRequestPermissionsResult. The request is
                    // asynchronous, so the GPS check below runs before the user answers, and the
                    // result handler repeats the setup once permission is granted.
                    string[] permissions = { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation};
                    ActivityCompat.RequestPermissions(this, permissions, 1);

                    statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);

                    if (statusOfGPS)
                    {
                        InitializeLocationManager();
                    }
                }
                else // permission granted 
                {
                    if (statusOfGPS)
                    {
                        InitializeLocationManager();
                    }
                    else
                    {
                        // With permission granted but GPS off, the dialog appears only when
                        // activeConnection reports a connection. OK opens the system location
                        // settings and CANCEL does nothing.
                        if (activeConnection != null && activeConnection.IsConnected)
                        {
                            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                            alert.SetTitle("You need to turn on your GPS.");
                            alert.SetNegativeButton("CANCEL", (senderAlert, args) => { });

                            alert.SetPositiveButton("OK", (senderAlert1, args1) =>
                            {
                                StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                            });

                            Dialog dialog = alert.Create();
                            dialog.Show();
                        }
                    }
                }
            }
        }

        void InitializeLocationManager()
        {
            // Picks the best enabled provider for coarse accuracy and medium power, replacing the
            // GPS default set in LocationManagerSetup. The chosen provider may be something other
            // than GPS.
            Criteria locationCriteria = new Criteria();
            locationCriteria.Accuracy = Accuracy.Coarse;
            locationCriteria.PowerRequirement = Power.Medium;

            Provider = locMgr.GetBestProvider(locationCriteria, true);

            if (Provider != null)
            {
                // Requests updates at most every 2000 ms and only after a move of at least 1
                // metre. No updates are requested when no provider qualifies.
                locMgr.RequestLocationUpdates(Provider, 2000, 1, this);
            }
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Only stores the fix; nothing is refreshed here. The next refreshList or AROUND ME
            // fetch reads it.
            CurrentLocation.myLocation = location;
        }

        /// <summary>
        /// Required by ILocationListener; provider and status changes are not acted on.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            
        }

        public void OnProviderEnabled(string provider)
        {
            
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Checks only the first result, which is coarse location given the request order in
            // LocationManagerSetup.
            if (requestCode == 1 && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                statusOfGPS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);

                if (statusOfGPS)
                {
                    // Starts updates and refreshes at once. refreshList uses whatever fix
                    // CurrentLocation already holds, or adds no coordinates if there is none.
                    InitializeLocationManager();
                    refreshList();
                    
                }
                else
                {
                    // Shows the same GPS prompt as LocationManagerSetup, and only when
                    // activeConnection reports a connection.
                    if (activeConnection != null && activeConnection.IsConnected)
                    {

                        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                        alert.SetTitle("You need to turn on your GPS.");
                        alert.SetNegativeButton("CANCEL", (senderAlert, args) => { });

                        alert.SetPositiveButton("OK", (senderAlert1, args1) =>
                        {
                            StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                        });

                        Dialog dialog = alert.Create();
                        dialog.Show();
                    }
                }
            }
        }
    }
}
