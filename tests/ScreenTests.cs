/*
 * Walks through the list, details, map, share and slider screens, then checks the date, distance
 * and crop helpers without the UI. OpenExhibition opens an exhibition by row from a fresh launch,
 * and Lines picks screen-dump lines by prefix, for example to count map markers. The server data,
 * today's events, the locale and the position in phone.Fix are set per test. Several tests switch
 * the server off and on midway to show what a failed call leaves on screen.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using GARVILIO;
using Xunit;

namespace Tests
{
    /// <summary>Lists, event details, recommendations, share, map and the image slider.</summary>
    public class ScreenTests : AppTests
    {
        /// <summary>
        /// Splits the screen text into lines and keeps those that begin with the given text.
        /// </summary>
        string[] Lines(string start) => phone.Screen().Split('\n').Where(l => l.StartsWith(start)).ToArray();

        void OpenExhibition(int row)
        {
            phone.Launch();
            phone.Tap("exhibition_container");
            phone.Row(row);
        }

        [Fact]
        public void Happening_now_and_around_me_from_the_side_menu()
        {
            phone.Launch();
            phone.Menu("home");
            phone.Tap("happeningnow");
            Assert.Equal("No events found", phone.Text("textShowNoData"));

            // Marking events 5 and 8 as today gives the two titles below once the screen is opened
            // again.
            Start(Today(5, 8));
            phone.Back();
            phone.Tap("happeningnow");
            Assert.StartsWith("activity ListPageActivity title \"HAPPENING NOW\"", phone.Screen());
            Assert.Equal(new[] { "Design Talks: Cities", "Jazz at the Heuvel" }, phone.Texts("listTitle"));

            phone.Back();
            phone.Tap("nearme");
            // Eleven of the twelve events are near. The one left out is event 6, and the first
            // title is event 2.
            var titles = phone.Texts("listTitle");
            Assert.Equal(11, titles.Length);
            Assert.Equal("Material Matters", titles[0]);
            Assert.DoesNotContain("Printing Pavilion", titles);

            // With no position in phone.Fix, the near-me list is empty and shows the no-events
            // text.
            phone.Fix = null;
            phone.Launch();
            phone.Tap("exhibition_container");
            phone.Tap("Tab2");
            phone.Tap("applyFilter");
            phone.Back();
            phone.Menu("home");
            phone.Tap("nearme");
            Assert.Equal("No events found", phone.Text("textShowNoData"));
            Assert.Empty(phone.Texts("listTitle"));
        }

        [Fact]
        public void Activities_sort_by_today_then_near_me_again()
        {
            Start(Today(5));
            Locale("nl-NL");
            phone.Launch();
            phone.Tap("activities_container");
            // The sort options stay hidden until the sort item is tapped, and they hide again once
            // one is chosen.
            Assert.DoesNotContain("#sortContainer", phone.Screen());
            phone.Menu("itemSort");
            phone.View<Android.Widget.LinearLayout>("sortContainer");
            phone.Tap("Sort2");
            // Event 5 is the only activity marked today; Sort1 then shows all three activities.
            Assert.Equal(new[] { "Design Talks: Cities" }, phone.Texts("listTitle"));
            Assert.DoesNotContain("#sortContainer", phone.Screen());
            phone.Menu("itemSort");
            phone.Tap("Sort1");
            Assert.Equal(new[] { "Design Talks: Cities", "Bike Lab Workshop", "Printing Pavilion" }, phone.Texts("listTitle"));
        }

        [Fact]
        public void Map_of_a_list_pops_up_each_event_and_opens_its_details_or_navigation()
        {
            phone.Launch();
            phone.Tap("exhibition_container");
            // The exhibition list offers no sort item.
            Assert.DoesNotContain("menu itemSort", phone.Screen());
            phone.Tap("Tab3");
            Assert.Equal(4, Lines("marker ").Length);
            Assert.DoesNotContain("#infoPopUp", phone.Screen());

            phone.Marker(1);
            Assert.Equal("Light Lines", phone.Text("textHeader"));
            Assert.Equal("21 Oct 2017 - 29 Oct 2017", phone.Text("textHeaderDate"));
            Assert.Equal("A light installation along the canal.", phone.Text("textFooter"));
            Assert.Equal("779 m", phone.Text("distance"));
            // Popup images on the list map get a rounded crop of radius 20, while the single-event
            // map uses a square crop.
            Assert.Contains("image=http://img.festival.example/events/12.jpg transform=rounded_corners(radius=20)", phone.Screen());

            phone.Tap("infoPopUp");
            Assert.Equal("Light Lines", phone.Text("details_header"));
            phone.Back();
            // Tapping the map elsewhere closes the popup.
            phone.MapTap();
            Assert.DoesNotContain("#infoPopUp", phone.Screen());
            // The info window of marker 1 starts navigation in the maps app to that event's
            // coordinates.
            phone.Info(1);
            var navigation = phone.Externals.Last();
            Assert.Equal("android.intent.action.VIEW google.navigation:q=51.4347,5.4817 com.google.android.apps.maps", navigation.ToString());
        }

        [Fact]
        public void Map_of_an_event_shows_its_popup_at_once_and_goes_back()
        {
            Locale("en-US");
            OpenExhibition(0);
            // The position is set after the details are open and before the map is shown, so the
            // distance then reads 864 m from that point.
            phone.Fix = (51.4347, 5.4817);
            phone.Tap("tab_share_container");
            Assert.Single(Lines("marker "));
            Assert.Equal("Material Matters", phone.Text("textHeader"));
            Assert.Equal("21 Oct 2017 - 29 Oct 2017", phone.Text("textHeaderDate"));
            Assert.Equal("864 m", phone.Text("distance"));
            Assert.Contains("transform=square()", phone.Screen());
            // The popup on this map leads back to the details screen.
            phone.Tap("infoPopUp");
            Assert.Equal("DetailsActivity", phone.Top.GetType().Name);
        }

        [Fact]
        public void Details_show_the_event_and_read_more_toggles()
        {
            OpenExhibition(0);
            Assert.Equal("Material Matters", phone.Text("details_header"));
            Assert.Equal("21 Oct 2017 - 29 Oct 2017", phone.Text("detailsdateText"));
            Assert.Equal("Material Matters An exhibition of grown materials.\nOpen daily during the festival week. Entrance with a festival ticket.", phone.Text("detailsText"));
            Assert.Equal("112 m", phone.Text("distance_info"));
            Assert.Equal("0", phone.Text("recommend_info"));
            phone.Tap("readmoreText");
            Assert.Equal("read less", phone.Text("readmoreText"));
            // "read more" raises the line limit to 250, and "read less" sets it back to 7.
            Assert.Equal(250, phone.View<Android.Widget.TextView>("detailsText").MaxLines);
            phone.Tap("readmoreText");
            Assert.Equal(7, phone.View<Android.Widget.TextView>("detailsText").MaxLines);
            phone.Back();
            Assert.Equal("ListPageActivity", phone.Top.GetType().Name);
        }

        [Fact]
        public void Recommend_toggles_on_the_server_and_is_kept()
        {
            OpenExhibition(0);
            // With the server off, tapping recommend changes nothing: the label and count keep
            // their unrecommended values.
            server.Dispose();
            phone.Tap("tab_route_container");
            Assert.Equal("RECOMMEND", phone.Text("recommend"));
            Assert.Equal("0", phone.Text("recommend_info"));
            Start(null);
            phone.Tap("tab_route_container");
            Assert.Equal("RECOMMENDED", phone.Text("recommend"));
            Assert.Equal("1", phone.Text("recommend_info"));
            // The recommendation is kept both on the server, under the device id, and in a local
            // file holding the event id.
            Assert.Contains((phone.DeviceId, 2), server.Recommendations);
            Assert.Equal("2", File.ReadAllText(Path.Combine(home, "files", "garvilio2016", "recommendations.txt")));

            phone.Back();
            phone.Row(0);
            Assert.Equal("RECOMMENDED", phone.Text("recommend"));
            Assert.Equal("1", phone.Text("recommend_info"));
            // With the server off again, the withdraw tap fails and the screen keeps showing the
            // recommendation. Only once the server is back does the tap withdraw it.
            server.Dispose();
            phone.Tap("tab_route_container");
            Assert.Equal("RECOMMENDED", phone.Text("recommend"));
            Assert.Equal("1", phone.Text("recommend_info"));
            Start(null);
            phone.Tap("tab_route_container");
            Assert.Equal("RECOMMEND", phone.Text("recommend"));
            Assert.Equal("0", phone.Text("recommend_info"));
            Assert.Empty(server.Recommendations);
        }

        [Fact]
        public void Share_writes_a_screenshot_and_offers_it()
        {
            OpenExhibition(0);
            phone.Tap("tab_call_container");
            var chooser = phone.Externals.Last();
            // Share opens a chooser wrapping the actual share intent. Its stream extra is a file
            // uri, from which the path is cut out.
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            var share = (Intent)chooser.Extras[Intent.ExtraIntent];
            var file = share.Extras[Intent.ExtraStream].ToString().Substring("file://".Length);
            Assert.Equal("image/png", share.Type);
            // The written file starts with the four bytes expected for its image type.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
        }

        [Fact]
        public void The_details_image_opens_a_slider_of_the_event_images()
        {
            OpenExhibition(0);
            phone.Tap("dp_container");
            // Tapping the details image opens a slider at the first of two images, and swiping
            // moves to the second.
            Assert.Contains("ImageViewSlider page 1/2", phone.Screen());
            Assert.Contains("image=http://img.festival.example/events/2-1.jpg", phone.Screen());
            phone.Swipe(1);
            Assert.Contains("image=http://img.festival.example/events/2-2.jpg", phone.Screen());
        }

        [Fact]
        public void Dates_show_as_day_month_year_and_distances_are_great_circle()
        {
            var validation = Validation.getInstance(phone.Context);
            // The input is day/month/year: the middle field 10 becomes the month name, and the day
            // loses its leading zero, so 03 shows as 3.
            Assert.Equal("3 Oct 2017", validation.convertDate("03/10/2017"));
            Assert.Equal("21 Oct 2017", validation.convertDate("21/10/2017"));
            // Identical points are 0 m apart. The second pair, about 12.15 km apart, is checked
            // within a 20 m band.
            Assert.Equal(0, validation.DistanceInMetres(51.44, 5.47, 51.44, 5.47));
            Assert.InRange(validation.DistanceInMetres(51.4398, 5.4740, 51.4785, 5.6380), 12140, 12160);
        }

        [Fact]
        public void Crops_keep_the_centred_square()
        {
            var wide = Bitmap.CreateBitmap(300, 200, Bitmap.Config.Argb8888);
            // A 300×200 bitmap becomes 200×200, its shorter side, and the source bitmap is
            // recycled.
            var square = new CropSquareTransformation().Transform(wide);
            Assert.Equal((200, 200), (square.Width, square.Height));
            Assert.True(wide.IsRecycled);
            var tall = Bitmap.CreateBitmap(100, 180, Bitmap.Config.Argb8888);
            // The rounded variant crops a tall 100×180 bitmap to 100×100 in the same way.
            var rounded = new HelperClass.CropSquareRoundCornerTransformation(20).Transform(tall);
            Assert.Equal((100, 100), (rounded.Width, rounded.Height));
            var already = Bitmap.CreateBitmap(50, 50, Bitmap.Config.Argb8888);
            // A bitmap that is already square comes back as the same object and is not recycled.
            Assert.Same(already, new CropSquareTransformation().Transform(already));
            Assert.False(already.IsRecycled);
        }
    }
}
