/*
 * Exercises the side menu: its panels, the visitor info sections, the outside links, the beacon
 * switch, campaign and event notifications, social login and the walkthrough, plus the animation
 * helper. Most tests start from OpenMenu and then read phone.Screen as text, matching view ids
 * written with a leading "#". External intents, toasts, notifications and Bluetooth state are read
 * back from the phone object after the taps that cause them.
 */
using System.Linq;
using Android.Widget;
using GARVILIO;
using Xunit;

namespace Tests
{
    /// <summary>The side menu and its screens.</summary>
    public class MenuTests : AppTests
    {
        /// <summary>
        /// Pairs each tappable visitor info header with the info container it is expected to open.
        /// </summary>
        static readonly (string section, string info)[] sections =
        {
            ("visitorsinfoAboutContainer", "visitorsinfoAboutInfoContainer"), ("visitorsinfoAreasContainer", "AreasContainer"),
            ("visitorsinfoVolvoDesignRidesContainer", "visitorsinfoVolvoDesignRidesInfoContainer"), ("visitorinfoABNAMRObikesContainer", "visitorinfoABNAMRObikesInfoContainer"),
            ("visitorinfoHoponHopBusContainer", "visitorinfoHoponHopBusInfoContainer"), ("visitorinfoTicketsContainer", "visitorinfoTicketsInfoContainer"),
            ("visitorinfoeTicketsContainer", "visitorinfoeTicketsInfoContainer"), ("visitorsinfoGARVILIOMusicContainer", "GARVILIOMusicContainer"),
            ("visitorinfoGARVILIOTalksContainer", "visitorinfoGARVILIOTalksInfoContainer")
        };

        /// <summary>
        /// Launches the app and opens the side menu through the home menu item; the tests tap
        /// onward from there.
        /// </summary>
        void OpenMenu()
        {
            phone.Launch();
            phone.Menu("home");
        }

        [Fact]
        public void Panels_replace_the_menu_and_back_closes_them_first()
        {
            OpenMenu();
            // Each tuple holds a menu entry, the panel it shows and the title the menu bar carries
            // while that panel is open.
            foreach (var (item, panel, title) in new[] { ("settings", "settingsLayout", "SETTINGS"), ("visitor_page", "vinfo_layout", "VISITOR INFO"), ("about", "aboutLayout", "ABOUT GARVILIO") })
            {
                phone.Tap(item);
                Assert.Contains("#" + panel, phone.Screen());
                Assert.DoesNotContain("#menuLayout", phone.Screen());
                Assert.Contains("menu settingTitle \"" + title + "\"", phone.Screen());
                // Back closes the panel and brings the menu back instead of leaving the menu
                // activity.
                phone.Back();
                Assert.Contains("#menuLayout", phone.Screen());
                Assert.DoesNotContain("#" + panel, phone.Screen());
            }
            // A further Back, with no panel open, leaves the menu for the dashboard.
            phone.Back();
            Assert.Equal("DashboardActivity", phone.Top.GetType().Name);
        }

        [Fact]
        public void Visitor_info_opens_one_section_at_a_time()
        {
            OpenMenu();
            phone.Tap("visitor_page");
            foreach (var (section, info) in sections)
            {
                phone.Tap(section);
                // Opening a section closes any other, so of all the info containers only the
                // tapped one may appear. The newline after the id keeps a longer id that starts
                // with the same text from counting as a match.
                Assert.Equal(new[] { info }, sections.Select(s => s.info).Where(i => phone.Screen().Contains("#" + i + "\n")));
            }
            // Tapping the open section again closes it, leaving no section open.
            phone.Tap(sections.Last().section);
            Assert.DoesNotContain(sections, s => phone.Screen().Contains("#" + s.info + "\n"));
        }

        [Fact]
        public void Links_start_their_external_intents()
        {
            OpenMenu();
            // Intents are recorded in tap order: the six expected below are the four social links,
            // then the rating link, then the feedback mail.
            foreach (var social in new[] { "faceBook", "twitter", "instagram", "linkedIn" }) phone.Tap(social);
            phone.Tap("settings");
            phone.Tap("rateThisApp");
            phone.Tap("feedbackApp");
            Assert.Equal(new[]
            {
                "android.intent.action.VIEW https://www.facebook.com/ExampleFestival",
                "android.intent.action.VIEW https://twitter.com/examplefestival",
                "android.intent.action.VIEW https://instagram.com/examplefestival",
                "android.intent.action.VIEW https://www.linkedin.com/company/1234567",
                "android.intent.action.VIEW https://play.google.com/store/apps/details?id=com.garvilio&hl=en",
                "android.intent.action.SENDTO mailto:support@appvendor.example SUBJECT=Feedback for garvilio app"
            }, phone.Externals.Select(i => i.ToString()));
        }

        [Fact]
        public void The_beacon_switch_is_kept_and_switches_bluetooth()
        {
            OpenMenu();
            phone.Tap("settings");
            // Checking the switch turns Bluetooth on. The checked state survives reopening the
            // menu, and unchecking turns Bluetooth off again.
            phone.Check("switchController", true);
            Assert.True(phone.Bluetooth.IsEnabled);
            OpenMenu();
            phone.Tap("settings");
            Assert.True(phone.View<CompoundButton>("switchController").Checked);
            phone.Check("switchController", false);
            Assert.False(phone.Bluetooth.IsEnabled);
        }

        [Fact]
        public void Notifications_list_the_push_campaigns()
        {
            OpenMenu();
            phone.Tap("notification");
            Assert.Equal(new[] { "Welcome to GARVILIO", "Free coffee" }, phone.Texts("notificationName"));
            Assert.Equal("24 Oct 2017 12:00", phone.Texts("notificationDate")[1]);
            // The loading layout is gone once the list is shown.
            Assert.DoesNotContain("#layout_animating", phone.Screen());

            // Emptying the served campaigns before reopening shows that the list is fetched each
            // time the screen opens, and that an empty list shows the no-messages text.
            Start(data => data["onyx"]["campaigns"] = new Newtonsoft.Json.Linq.JArray());
            phone.Back();
            phone.Tap("notification");
            Assert.Equal("There are no messages yet", phone.Text("textShowNoData"));
        }

        [Fact]
        public void Facebook_login_keeps_the_id_for_recommendations()
        {
            OpenMenu();
            phone.Tap("settings");
            // With no user set on the phone, login is cancelled: the menu stays on top, one toast
            // reports it and no id is stored.
            phone.Tap("LoginContainer");
            Assert.Equal("MenuActivity", phone.Top.GetType().Name);
            Assert.Equal("Facebook login was cancelled", phone.Toasts.Single());
            Assert.Null(Validation.getInstance(phone.Context).FacebookId);

            phone.FacebookUser = "fb-1001";
            phone.Tap("LoginContainer");
            Assert.Equal("MenuActivity", phone.Top.GetType().Name);
            // After a relaunch the stored id is still there. The recommendation made next reaches
            // the server under that id instead of the device id.
            phone.Launch();
            Assert.Equal("fb-1001", Validation.getInstance(phone.Context).FacebookId);
            phone.Tap("exhibition_container");
            phone.Row(0);
            phone.Tap("tab_route_container");
            Assert.Equal(("fb-1001", 2), server.Recommendations.Single());
        }

        [Fact]
        public void The_walkthrough_pages_through_and_done_closes_it()
        {
            OpenMenu();
            phone.Tap("settings");
            phone.Tap("walkthroughContainer");
            var pages = phone.Resources.GetStringArray(Resource.Array.walkthrough_pages);
            for (int page = 0; page < pages.Length; page++)
            {
                phone.Swipe(page);
                Assert.Contains("TextView \"" + pages[page] + "\"", phone.Screen());
                Assert.Equal(page == pages.Length - 1, phone.Screen().Contains("#walkthroughDone"));
            }
            phone.Tap("walkthroughDone");
            Assert.Contains("#settingsLayout", phone.Screen());
        }

        [Fact]
        public void Notifications_open_the_event_or_the_link()
        {
            phone.Launch();
            // Two notifications, for events 1 and 2, leave only the second one showing. Opening it
            // shows event 2's details and clears the notification.
            phone.Do(() => Notifications.getInstance(phone.Context).notify("Near you", "Woven Futures is open", 1, Resource.Mipmap.icon));
            phone.Do(() => Notifications.getInstance(phone.Context).notify("Near you", "Material Matters is open", 2, Resource.Mipmap.icon));
            Assert.Equal("Near you: Material Matters is open", phone.Notifications.Single().ToString());
            phone.Notification(0);
            Assert.Equal("Material Matters", phone.Text("details_header"));
            Assert.Empty(phone.Notifications);

            // This overload takes a link, and opening its notification starts a view intent for
            // that link.
            phone.Do(() => Notifications.getInstance(phone.Context).notify(phone.Context, "News", "Read more", "http://www.festival.example/news", Resource.Mipmap.icon));
            phone.Notification(0);
            Assert.Equal("android.intent.action.VIEW http://www.festival.example/news", phone.Externals.Last().ToString());
        }

        [Fact]
        public void Animations_load_by_name_and_the_background_loops_step_per_frame()
        {
            phone.Launch();
            // The context is set first because the loaders below are called without one.
            LoadAnimation.setContext(phone.Context);
            // Every named loader must return an animation with a positive duration.
            foreach (var load in new System.Func<Android.Views.Animations.Animation>[] { LoadAnimation.Bounce, LoadAnimation.Blink, LoadAnimation.FadeIn, LoadAnimation.FadeOut,
                LoadAnimation.GrowfromMiddle, LoadAnimation.ShrinktoMiddle, LoadAnimation.SlideDown, LoadAnimation.SlideUp, LoadAnimation.BottomUp, LoadAnimation.BottomDown,
                LoadAnimation.ZoomIn, LoadAnimation.ZoomOut, LoadAnimation.BackgroundFadeIn, LoadAnimation.BackgroundFadeOut })
                Assert.True(load().Duration > 0);

            // Two pairs of layers, one pair per colour. Layers reads both backgrounds of a pair as
            // one string, so a whole step is compared at once.
            var white = new[] { new LinearLayout(phone.Context), new LinearLayout(phone.Context) };
            var black = new[] { new LinearLayout(phone.Context), new LinearLayout(phone.Context) };
            string Layers(LinearLayout[] layers) => phone.Background(layers[0]) + " " + phone.Background(layers[1]);
            phone.Do(() => LoadAnimation.LoadBackgroudAnimationWhite(white[0], white[1]));
            Assert.Equal("halo_flare_white_560 solid_white", Layers(white));
            phone.Do(() => LoadAnimation.LoadBackgroudAnimationBlack(black[0], black[1]));
            // By the time the black loop has started, the white pair has already moved on from its
            // first state.
            Assert.Equal("full_white solid_white", Layers(white));
            Assert.Equal("halo_flare_black_560 solid_black_335", Layers(black));
            // Each entry is the white and the black state after one more frame. The last two white
            // states are equal, while the black state still changes.
            var expected = new[] { ("full_white halo_flare_white_335", "full_black solid_black_335"),
                ("halo_flare_white_560 halo_flare_white_335", "full_black halo_flare_black_335"), ("halo_flare_white_560 halo_flare_white_335", "halo_flare_black_560 halo_flare_black_335") };
            foreach (var (whiteStep, blackStep) in expected)
            {
                phone.Frame();
                Assert.Equal(whiteStep, Layers(white));
                Assert.Equal(blackStep, Layers(black));
            }
        }
    }
}
