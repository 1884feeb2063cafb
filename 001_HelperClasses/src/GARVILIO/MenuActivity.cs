/*
 * Drives a menu screen that also hosts three in-place sub-views (settings, about and visitor info)
 * and a collapsible visitor-info list, all inside one activity. OnCreate looks up every view in
 * init and then registers this activity as the one click listener and the one checked-change
 * listener, so OnClick dispatches every tap by view id. Some taps start other activities or open
 * external pages and mail through Share; others hide menuLayout, reveal a sub-view, restyle the
 * toolbar and set a matching bool flag. OnBackPressed reads those flags to undo whichever sub-view
 * is open before falling back to the base back behaviour, and the toolbar home item and the home
 * text both route through it. The visitor-info headers act as an accordion, and the switch stores
 * its state through Validation and turns the Bluetooth adapter on or off.
 */
using System.Linq;

using Android.App;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Newtonsoft.Json;
using Android.Bluetooth;
using Android.Graphics.Drawables;

using GARVILIO;
using Android.Content;
using Android.Content.PM;
using Android.Support.V7.Widget;

namespace GARVILIO
{
    /// <summary>
    /// Locked to portrait, with an empty label and the white app theme; in Xamarin.Android the
    /// Activity attribute is what registers this class in the generated manifest.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MenuActivity : BaseActivity, View.IOnClickListener,CompoundButton.IOnCheckedChangeListener
    {
        /// <summary>
        /// Main menu entries; each is registered in setOnClickListener and handled by its resource
        /// id in OnClick. Tapping home behaves like the back key rather than starting anything.
        /// </summary>
        TextView home, settings, about, search,visitorspage, happeningnow, nearme, notification;
        /// <summary>
        /// This line and the next three hold the nine header labels of the visitor-info accordion;
        /// OnClick turns the expanded section's label white and every other label grey.
        /// </summary>
        TextView visitorsinfoAboutText, visitorsinfoAreasText;
        TextView visitorsinfoVolvoDesignRidesText, visitorinfoABNAMRObikesText;
        TextView visitorinfoHoponHopBusText, visitorinfoTicketsText;
        TextView visitorinfoeTicketsText, visitorsinfoGARVILIOMusicText, visitorinfoGARVILIOTalksText;
        /// <summary>
        /// menuLayout is the main page; settingsLayout and aboutLayout replace it in place when
        /// opened and are hidden again by OnBackPressed, so no new activity is started for them.
        /// </summary>
        RelativeLayout menuLayout, settingsLayout, aboutLayout;
        /// <summary>
        /// Tappable rows on the settings page, plus vinfo_layout, the visitor-info page, which
        /// swaps with menuLayout the same way settingsLayout does.
        /// </summary>
        LinearLayout LoginContainer, rateapp, feedbackApp, walkthroughContainer, vinfo_layout;
        /// <summary>
        /// Bodies of the Areas and music sections; unlike the other sections their bodies do not
        /// end in InfoContainer, and their tappable headers are the visitorsinfo fields on the next
        /// line.
        /// </summary>
        LinearLayout AreasContainer, GARVILIOMusicContainer;
        LinearLayout visitorsinfoAreasContainer, visitorsinfoGARVILIOMusicContainer;
        /// <summary>
        /// From here to the talks pair, each line pairs a tappable header container with the body
        /// that the header shows or hides.
        /// </summary>
        LinearLayout visitorsinfoAboutContainer, visitorsinfoAboutInfoContainer;
        LinearLayout visitorsinfoVolvoDesignRidesContainer,visitorsinfoVolvoDesignRidesInfoContainer;
        LinearLayout visitorinfoABNAMRObikesContainer,visitorinfoABNAMRObikesInfoContainer;
        LinearLayout visitorinfoHoponHopBusContainer, visitorinfoHoponHopBusInfoContainer;
        LinearLayout visitorinfoTicketsContainer, visitorinfoTicketsInfoContainer;
        LinearLayout visitorinfoeTicketsContainer, visitorinfoeTicketsInfoContainer;
        LinearLayout visitorinfoGARVILIOTalksContainer, visitorinfoGARVILIOTalksInfoContainer;
        /// <summary>
        /// Shows and changes a stored on/off setting; user changes go to OnCheckedChanged, which
        /// also drives the Bluetooth adapter.
        /// </summary>
        SwitchCompat switchControl;
        /// <summary>
        /// Social icons that open external pages through Share.openLink; scrollContainer is looked
        /// up in init alongside them.
        /// </summary>
        ImageView FacebookImg, twitterImg, linkedImg, instagramImg;  ScrollView scrollContainer;
        /// <summary>
        /// Each flag is set when OnClick opens its sub-view; OnBackPressed checks them in the order
        /// settings, about, visitor info and clears the one it handles.
        /// </summary>
        bool isSettingsView,isAboutView,isVisitorsPage;
        /// <summary>
        /// Supplies the layout id through the base class's overridable property; every id looked up
        /// in init has to exist in this layout.
        /// </summary>
        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.activity_menu;
            }
        }
        /// <summary>
        /// Setup order matters: the base call comes first, then init stores every view, and only
        /// then does setOnClickListener use those fields.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // FindViewById returns null for an id absent from the layout, and the listener calls
            // below would then throw on that field.
            init();
            // Attaching listeners after init also means the switch's restored state, set inside
            // init, does not trigger OnCheckedChanged.
            setOnClickListener();
        }
        /// <summary>
        /// Caches each view in a field so the click handlers can reach them; no state other than
        /// the switch's checked value is set here.
        /// </summary>
        private void init()
        {
            home = FindViewById<TextView>(Resource.Id.home);
            search = FindViewById<TextView>(Resource.Id.search);
            settingsLayout = FindViewById<RelativeLayout>(Resource.Id.settingsLayout);
            menuLayout = FindViewById<RelativeLayout>(Resource.Id.menuLayout);
            aboutLayout = FindViewById<RelativeLayout>(Resource.Id.aboutLayout);
            settings = FindViewById<TextView>(Resource.Id.settings);
            about = FindViewById<TextView>(Resource.Id.about);
            happeningnow = FindViewById<TextView>(Resource.Id.happeningnow);
            nearme = FindViewById<TextView>(Resource.Id.nearme);
            visitorspage = FindViewById<TextView>(Resource.Id.visitor_page);
            notification = FindViewById<TextView>(Resource.Id.notification);
            vinfo_layout = FindViewById<LinearLayout>(Resource.Id.vinfo_layout);
            rateapp = FindViewById<LinearLayout>(Resource.Id.rateThisApp);
            feedbackApp = FindViewById<LinearLayout>(Resource.Id.feedbackApp);
            walkthroughContainer = FindViewById<LinearLayout>(Resource.Id.walkthroughContainer);
            LoginContainer = FindViewById<LinearLayout>(Resource.Id.LoginContainer);
            switchControl = FindViewById<SwitchCompat>(Resource.Id.switchController);
            // The switch is restored from the stored value before any listener is attached, so
            // starting the screen does not run OnCheckedChanged and does not touch the Bluetooth
            // adapter.
            switchControl.Checked =Validation.getInstance(this).SwitchControl;
            FacebookImg = FindViewById<ImageView>(Resource.Id.faceBook);
            twitterImg = FindViewById<ImageView>(Resource.Id.twitter);
            linkedImg = FindViewById<ImageView>(Resource.Id.linkedIn);
            instagramImg = FindViewById<ImageView>(Resource.Id.instagram);
            scrollContainer = FindViewById<ScrollView>(Resource.Id.scrollContainer);
            AreasContainer = FindViewById<LinearLayout>(Resource.Id.AreasContainer); //Areas on mobile App
            GARVILIOMusicContainer = FindViewById<LinearLayout>(Resource.Id.GARVILIOMusicContainer);

            // Header containers; taps on these drive the accordion cases in OnClick. Each is
            // paired with the body assigned just after it, except Areas and music whose bodies
            // were assigned above.
            visitorsinfoAreasContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoAreasContainer);
            visitorsinfoGARVILIOMusicContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoGARVILIOMusicContainer);
            visitorsinfoAboutContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoAboutContainer);
            visitorsinfoAboutInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoAboutInfoContainer);
            visitorsinfoVolvoDesignRidesContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoVolvoDesignRidesContainer);
            visitorsinfoVolvoDesignRidesInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorsinfoVolvoDesignRidesInfoContainer);
            visitorinfoABNAMRObikesContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoABNAMRObikesContainer);
            visitorinfoABNAMRObikesInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoABNAMRObikesInfoContainer);
            visitorinfoHoponHopBusContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoHoponHopBusContainer);
            visitorinfoHoponHopBusInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoHoponHopBusInfoContainer);
            visitorinfoTicketsContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoTicketsContainer);
            visitorinfoTicketsInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoTicketsInfoContainer);
            visitorinfoeTicketsContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoeTicketsContainer);
            visitorinfoeTicketsInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoeTicketsInfoContainer);
            visitorinfoGARVILIOTalksContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoGARVILIOTalksContainer);
            visitorinfoGARVILIOTalksInfoContainer = FindViewById<LinearLayout>(Resource.Id.visitorinfoGARVILIOTalksInfoContainer);

            // Header labels whose colour marks which section is expanded: white for the open one,
            // grey for the rest.
            visitorsinfoAboutText = FindViewById<TextView>(Resource.Id.visitorsinfoAboutText);
            visitorsinfoAreasText = FindViewById<TextView>(Resource.Id.visitorsinfoAreasText);
            visitorsinfoVolvoDesignRidesText = FindViewById<TextView>(Resource.Id.visitorsinfoVolvoDesignRidesText);
            visitorinfoABNAMRObikesText = FindViewById<TextView>(Resource.Id.visitorinfoABNAMRObikesText);
            visitorinfoHoponHopBusText = FindViewById<TextView>(Resource.Id.visitorinfoHoponHopBusText);
            visitorinfoTicketsText = FindViewById<TextView>(Resource.Id.visitorinfoTicketsText);
            visitorinfoeTicketsText = FindViewById<TextView>(Resource.Id.visitorinfoeTicketsText);
            visitorsinfoGARVILIOMusicText = FindViewById<TextView>(Resource.Id.visitorsinfoGARVILIOMusicText);
            visitorinfoGARVILIOTalksText = FindViewById<TextView>(Resource.Id.visitorinfoGARVILIOTalksText);

        }
        /// <summary>
        /// Sends every tap to the single OnClick below and the switch to OnCheckedChanged. Only the
        /// nine visitor-info headers are registered from that list, not their bodies or labels.
        /// </summary>
        private void setOnClickListener()
        {
            home.SetOnClickListener(this);
            notification.SetOnClickListener(this);
            settings.SetOnClickListener(this);
            about.SetOnClickListener(this);
            search.SetOnClickListener(this);
            visitorspage.SetOnClickListener(this);
            happeningnow.SetOnClickListener(this);
            nearme.SetOnClickListener(this);
            rateapp.SetOnClickListener(this);
            feedbackApp.SetOnClickListener(this);
            // The switch uses the checked-change interface rather than a click, so
            // OnCheckedChanged receives the new value directly.
            switchControl.SetOnCheckedChangeListener(this);
            walkthroughContainer.SetOnClickListener(this);
            LoginContainer.SetOnClickListener(this);
            FacebookImg.SetOnClickListener(this);
            twitterImg.SetOnClickListener(this);
            linkedImg.SetOnClickListener(this);
            instagramImg.SetOnClickListener(this);
            // Accordion headers; each has its own case in OnClick that toggles its body and
            // collapses the other eight.
            visitorsinfoAreasContainer.SetOnClickListener(this);
            visitorsinfoGARVILIOMusicContainer.SetOnClickListener(this);
            visitorsinfoAboutContainer.SetOnClickListener(this);
            visitorsinfoVolvoDesignRidesContainer.SetOnClickListener(this);
            visitorinfoABNAMRObikesContainer.SetOnClickListener(this);
            visitorinfoHoponHopBusContainer.SetOnClickListener(this);
            visitorinfoTicketsContainer.SetOnClickListener(this);
            visitorinfoeTicketsContainer.SetOnClickListener(this);
            visitorinfoGARVILIOTalksContainer.SetOnClickListener(this);
        }
        /// <summary>
        /// Single handler for every registered view, chosen by resource id. An id with no case
        /// falls out of the switch and nothing happens.
        /// </summary>
        public void OnClick(View v)
        {
            // Declared once and reused by the cases that start an activity without extra setup.
            Intent intent;
            switch (v.Id)
            {
                // Routes through OnBackPressed so that, if a sub-view is open, home closes it;
                // with none open the base back behaviour runs.
                case Resource.Id.home:
                    OnBackPressed();
                    break;
                case Resource.Id.notification:
                    // Opens the notifications screen on top of this one; this activity stays on
                    // the back stack.
                    intent = new Intent(this, typeof(NotificationsActivity));
                    StartActivity(intent);
                    break;
                case Resource.Id.search:
                    // The filter screen gets both FilterOf and From set to SEARCH, telling it it
                    // was opened for search from this menu.
                    Intent filterIntent = new Intent(this, typeof(FilterActivity));
                    filterIntent.PutExtra("FilterOf", "SEARCH");
                    filterIntent.PutExtra("From", "SEARCH");
                    // Static state on FilterActivity is cleared before it starts, so a new search
                    // begins without an earlier filter dictionary or search text.
                    FilterActivity.filterDict = null;
                    FilterActivity.searchValue = null;
                    StartActivity(filterIntent);
                    break;
                case Resource.Id.settings:
                    // Settings opens in place: the menu is hidden and the settings layout shown,
                    // and isSettingsView tells OnBackPressed to reverse this instead of leaving.
                    menuLayout.Visibility = ViewStates.Gone;
                    settingsLayout.Visibility = ViewStates.Visible;
                    // Dark grey background and a back arrow mark a sub-view; OnBackPressed puts
                    // back the grey background and the more icon that setActionBar sets up.
                    this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.dark_grey));
                    this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.back_arrow);
                    // toolbarTitle is the menu item captured in OnCreateOptionsMenu, so this
                    // relies on the options menu having been created before the tap.
                    toolbarTitle.SetTitle("SETTINGS");
                    isSettingsView = true;
                    break;
                case Resource.Id.visitor_page:
                    // Visitor info follows the same in-place pattern as settings, using
                    // vinfo_layout and the isVisitorsPage flag.
                    menuLayout.Visibility = ViewStates.Gone;
                    vinfo_layout.Visibility = ViewStates.Visible;
                    this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.dark_grey));
                    this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.back_arrow);
                    toolbarTitle.SetTitle("VISITOR INFO");
                    isVisitorsPage = true;
                    break;
                case Resource.Id.about:
                    // About follows the same in-place pattern, using aboutLayout and the
                    // isAboutView flag.
                    menuLayout.Visibility = ViewStates.Gone;
                    aboutLayout.Visibility = ViewStates.Visible;
                    this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.dark_grey));
                    this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.back_arrow);
                    toolbarTitle.SetTitle("ABOUT GARVILIO");
                    isAboutView = true;
                    break;



                //Menu links
                case Resource.Id.happeningnow:
                    // Happening now and around me open the same list activity; only the PageType
                    // extra tells it which list to show.
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType", "HAPPENING NOW");
                    StartActivity(intent);
                    break;
                case Resource.Id.nearme:
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType", "AROUND ME");
                    StartActivity(intent);
                    break;

                //Settings page links
                case Resource.Id.LoginContainer:
                    // Login is a separate activity, so returning from it lands back on whatever
                    // sub-view was open here.
                    intent = new Intent(this, typeof(LoginActivity));
                    StartActivity(intent);
                    break;
                case Resource.Id.rateThisApp:
                    // Rate opens the store listing through Share.openLink; feedback below opens a
                    // mail draft through Share.sendMail with a fixed address and subject.
                    Share.openLink(this, "https://play.google.com/store/apps/details?id=com.garvilio&hl=en");
                    break;
                case Resource.Id.feedbackApp:
                    Share.sendMail(this, "support@appvendor.example", "Feedback for garvilio app");
                    break;
                case Resource.Id.walkthroughContainer:
                    // Replays the walkthrough screen on top of this activity.
                    intent = new Intent(this, typeof(WalkthroughActivity));
                    StartActivity(intent);
                    break;
                case Resource.Id.faceBook:
                    // Each social icon passes a fixed page address to Share.openLink; this
                    // activity stays open behind the opened page.
                    Share.openLink(this, "https://www.facebook.com/ExampleFestival");
                    break;
                case Resource.Id.twitter:
                    Share.openLink(this, "https://twitter.com/examplefestival");
                    break;
                case Resource.Id.instagram:
                    Share.openLink(this, "https://instagram.com/examplefestival");
                    break;
                case Resource.Id.linkedIn:
                    Share.openLink(this, "https://www.linkedin.com/company/1234567");
                    break;

                   
                // Accordion case. The tapped section flips between expanded (body visible, label
                // white) and collapsed (body gone, label grey), then every other body is hidden
                // and every other label greyed. For example, with Areas open, tapping About shows
                // About's body, turns its label white and hides the Areas body. Tapping About
                // again collapses it, leaving all nine collapsed.
                case Resource.Id.visitorsinfoAboutContainer:
                    // The toggle tests Visible only, so a body that is Invisible or Gone both
                    // count as closed and get expanded.
                    if (visitorsinfoAboutInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                        visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorsinfoAboutInfoContainer.Visibility = ViewStates.Visible;
                        visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // The other eight bodies are hidden unconditionally, which keeps at most one
                    // section expanded after any header tap.
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;



                    // Greys the other eight labels; the tapped label keeps the colour the toggle
                    // just gave it.
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Areas case; its body is AreasContainer rather than an InfoContainer, but the
                // toggle-then-collapse-others steps match the About case.
                case Resource.Id.visitorsinfoAreasContainer:
                    if (AreasContainer.Visibility == ViewStates.Visible)
                    {
                        AreasContainer.Visibility = ViewStates.Gone;
                        visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        AreasContainer.Visibility = ViewStates.Visible;
                        visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Collapses every section except Areas, including the About body that the
                    // previous case toggled.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;

                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Same accordion steps for the rides section: with Tickets open, a tap here
                // expands rides and collapses Tickets.
                case Resource.Id.visitorsinfoVolvoDesignRidesContainer:
                    if (visitorsinfoVolvoDesignRidesInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                        visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Visible;
                        visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // The list of bodies hidden here is the full set of nine minus the rides body;
                    // adding a new section means adding it to every case.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Same accordion steps for the bikes section; a second tap on this header
                // collapses it and greys its label.
                case Resource.Id.visitorinfoABNAMRObikesContainer:
                    if (visitorinfoABNAMRObikesInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                        visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Visible;
                        visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except bikes so only the bikes section can remain open.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Same accordion steps for the bus section.
                case Resource.Id.visitorinfoHoponHopBusContainer:
                    if (visitorinfoHoponHopBusInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                        visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Visible;
                        visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except the bus section.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Same accordion steps for the tickets section; with the bus section open, tapping
                // here expands tickets and collapses the bus body.
                case Resource.Id.visitorinfoTicketsContainer:
                    if (visitorinfoTicketsInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                        visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorinfoTicketsInfoContainer.Visibility = ViewStates.Visible;
                        visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except tickets.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Same accordion steps for the e-tickets section, which is separate from the
                // tickets section above.
                case Resource.Id.visitorinfoeTicketsContainer:
                    if (visitorinfoeTicketsInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                        visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Visible;
                        visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except e-tickets, including the tickets body.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Music case; like Areas, its body is GARVILIOMusicContainer, and the header
                // container is the visitorsinfo one registered in setOnClickListener.
                case Resource.Id.visitorsinfoGARVILIOMusicContainer:
                    if (GARVILIOMusicContainer.Visibility == ViewStates.Visible)
                    {
                        GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                        visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        GARVILIOMusicContainer.Visibility = ViewStates.Visible;
                        visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except music.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;


                // Talks case, the last section; same toggle-then-collapse-others steps.
                case Resource.Id.visitorinfoGARVILIOTalksContainer:
                    if (visitorinfoGARVILIOTalksInfoContainer.Visibility == ViewStates.Visible)
                    {
                        visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;
                        visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    }
                    else
                    {
                        visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Visible;
                        visitorinfoGARVILIOTalksText.SetTextColor(Resources.GetColor(Resource.Color.white));
                    }
                    // Hides every body except talks.
                    visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                    AreasContainer.Visibility = ViewStates.Gone;
                    GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                    visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                    visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;


                    visitorsinfoAboutText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoAreasText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoVolvoDesignRidesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoABNAMRObikesText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoHoponHopBusText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorinfoeTicketsText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    visitorsinfoGARVILIOMusicText.SetTextColor(Resources.GetColor(Resource.Color.grey_color));
                    break;
            }
        }

        /// <summary>
        /// Runs on every change of the switch, whether from a tap or from code changing Checked
        /// after the listener is attached.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // The choice is stored before the adapter is touched, so it is kept even on a device
            // without Bluetooth.
            Validation.getInstance(this).setSwitchControl(isChecked);
            // DefaultAdapter is null on hardware that has no Bluetooth, which is why the block
            // below is guarded.
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter != null)
            {
                // Each branch only acts when the adapter is not already in the wanted state: on
                // with the switch checked turns it on if off, unchecked turns it off if on.
                if (isChecked)
                {
                    // Enable and Disable only start the change, which finishes asynchronously; the
                    // stored value already holds the user's choice.
                    if (!adapter.IsEnabled)
                        adapter.Enable();
                }
                else if (adapter.IsEnabled)
                    adapter.Disable();
            }


        }
        /// <summary>
        /// Inflates the toolbar menu and keeps its first item as a title holder that the sub-view
        /// cases write to.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.custom_setting_menu, menu);
            // GetItem(0) needs the menu resource to have at least one item. The item is blanked
            // and disabled so it only shows text, and SetTitle and SetEnabled return the same item
            // for chaining.
            toolbarTitle = menu.GetItem(0).SetTitle("").SetEnabled(false);
            // Returning true shows the menu.
            return true;
        }
        /// <summary>
        /// Overrides the base action-bar hook with the main-menu look; the sub-view cases in
        /// OnClick change it and OnBackPressed restores these same values.
        /// </summary>
        protected override void setActionBar()
        {
            // Grey background and the more icon in the home position mark the main menu; sub-views
            // swap to dark grey and a back arrow.
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
            // Enables the home button so taps on it arrive in OnOptionsItemSelected with
            // Android.Resource.Id.Home.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.more);


        }
        /// <summary>
        /// Only the home button is handled; every item, including the disabled title item, is
        /// reported as consumed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                case Android.Resource.Id.Home: // handle back from back in toolbar  
                    // Same path as the home text in OnClick, so the toolbar button closes an open
                    // sub-view before it can leave the activity.
                    OnBackPressed();
                    break;
            }
            // Returning true for any item stops further handling of the selection.
            return true;
        }

       
        /// <summary>
        /// Undoes whichever sub-view is open, checking settings, then about, then visitor info;
        /// only when no flag is set does the base back behaviour run. Only one branch runs per
        /// press, so one back press closes one sub-view.
        /// </summary>
        public override void OnBackPressed()
        {
            // Restores the main-menu toolbar set in setActionBar, then swaps the settings layout
            // back for the menu.
            if (isSettingsView)
            {
                this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.more);
                this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
                toolbarTitle.SetTitle("");
               
                settingsLayout.Visibility = ViewStates.Gone;
                menuLayout.Visibility = ViewStates.Visible;

                // Collapses every visitor-info body in this branch too, so the visitor page always
                // reopens fully collapsed.
                AreasContainer.Visibility = ViewStates.Gone;
                GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                // Clears the action bar's own title as well as the menu-item title set above.
                SupportActionBar.Title = "";
                // Clearing the flag makes the next back press fall through to the other checks.
                isSettingsView = false;
            }
            else if(isAboutView)
            {
                // Same restore as the settings branch, but for the about layout.
                this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.more);
                this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
                aboutLayout.Visibility = ViewStates.Gone;
                toolbarTitle.SetTitle("");
                menuLayout.Visibility = ViewStates.Visible;

                // Collapses all visitor-info bodies, as in the settings branch.
                AreasContainer.Visibility = ViewStates.Gone;
                GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;


                // Clears the title and the about flag so the next back press can leave the
                // activity.
                SupportActionBar.Title = "";
                isAboutView = false;
            }
            else if(isVisitorsPage)
            {
                // Visitor-info branch: restores the toolbar and swaps vinfo_layout back for the
                // menu.
                this.SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.more);
                this.SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
                vinfo_layout.Visibility = ViewStates.Gone;
                toolbarTitle.SetTitle("");
                menuLayout.Visibility = ViewStates.Visible;

                // Collapses all nine bodies so the page reopens with nothing expanded.
                AreasContainer.Visibility = ViewStates.Gone;
                GARVILIOMusicContainer.Visibility = ViewStates.Gone;
                visitorsinfoAboutInfoContainer.Visibility = ViewStates.Gone;
                visitorsinfoVolvoDesignRidesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoABNAMRObikesInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoHoponHopBusInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoeTicketsInfoContainer.Visibility = ViewStates.Gone;
                visitorinfoGARVILIOTalksInfoContainer.Visibility = ViewStates.Gone;
                // Also greys all nine header labels, so no label stays white while its body is
                // hidden.
                foreach (var text in new[] { visitorsinfoAboutText, visitorsinfoAreasText, visitorsinfoVolvoDesignRidesText, visitorinfoABNAMRObikesText, visitorinfoHoponHopBusText,
                    visitorinfoTicketsText, visitorinfoeTicketsText, visitorsinfoGARVILIOMusicText, visitorinfoGARVILIOTalksText })
                    text.SetTextColor(Resources.GetColor(Resource.Color.grey_color));


                // Clears the title and the visitor flag; with all three flags false, the next back
                // press runs the base behaviour.
                SupportActionBar.Title = "";
                isVisitorsPage = false;
            }
            else
                base.OnBackPressed();
        }

    }


}
