using System;
using System.Linq;
using Android.StandIn;
using Android.Widget;
using Xunit;

namespace Tests
{
    /// <summary>The app on the stand-in phone, against the stand-in server, driven from its launcher.</summary>
    public class AppTests : Stand
    {
        protected Phone phone;

        public AppTests() : this(null) { }

        /// <summary>
        /// The Fix is the location reported to the app, given as latitude and longitude.
        /// </summary>
        protected AppTests(Action<Newtonsoft.Json.Linq.JObject> changeData) : base(changeData)
        {
            phone = new Phone(typeof(GARVILIO.DashboardActivity).Assembly, home) { Fix = (51.4398, 5.4740) };
        }

        [Fact]
        public void Starts_on_the_dashboard_and_home_opens_the_side_menu()
        {
            phone.Launch();
            var screen = phone.Screen();
            Assert.StartsWith("activity DashboardActivity", screen);
            Assert.Contains("menu toolbarTitle \"CITY CRAFT FESTIVAL 2017\" (disabled)", screen);
            foreach (var tile in new[] { "exhibition_container", "activities_container", "garvilioMusic_container", "food_container", "routes_container", "myGARVILIO_container" })
                Assert.Contains("#" + tile, screen);
            phone.Menu("home");
            Assert.Equal("MenuActivity", phone.Top.GetType().Name);
        }

        [Fact]
        public void Each_category_tile_lists_its_events()
        {
            foreach (var (tile, title, events) in new[] {
                ("exhibition_container", "EXHIBITIONS", new[] { "Material Matters", "Light Lines", "Homes of Tomorrow", "Woven Futures" }),
                ("activities_container", "ACTIVITIES", new[] { "Design Talks: Cities", "Bike Lab Workshop", "Printing Pavilion" }),
                ("garvilioMusic_container", "GARVILIO MUSIC", new[] { "Jazz at the Heuvel", "Synth Garden", "Night of Circuits" }),
                ("food_container", "FOOD AND DRINKS", new[] { "Design Diner", "Street Food Square" }) })
            {
                // Launch runs again on each pass, so every tile tap starts from a fresh dashboard
                // rather than from the list page of the previous pass.
                phone.Launch();
                phone.Tap(tile);
                Assert.StartsWith("activity ListPageActivity title \"" + title + "\"", phone.Screen());
                Assert.Equal(events, phone.Texts("listTitle"));
            }
        }

        [Fact]
        public void A_category_without_events_says_so()
        {
            // ToList copies the matching events before any is removed, because removing tokens
            // from the JArray while Where is still enumerating it would change the collection
            // mid-enumeration.
            Start(data => ((Newtonsoft.Json.Linq.JArray)data["events"]).Where(e => (int)e["type"] == 4).ToList().ForEach(e => e.Remove()));
            phone.Launch();
            phone.Tap("food_container");
            Assert.Equal("No events found", phone.Text("textShowNoData"));
            Assert.Empty(phone.Texts("listTitle"));
        }

        [Fact]
        public void The_device_program_starts_on_the_dashboard_and_takes_commands()
        {
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, "Device.dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true, Environment = { ["HOME"] = home } };
            using var device = System.Diagnostics.Process.Start(start);
            // The program launches and prints the dashboard first, then the tap prints the list
            // page, and quit ends the loop so the process exits.
            device.StandardInput.Write("tap exhibition_container\nquit\n");
            // Reading all output before waiting for exit keeps the child from blocking on a full
            // output pipe.
            var output = device.StandardOutput.ReadToEnd();
            device.WaitForExit();
            Assert.Contains("activity DashboardActivity", output);
            Assert.Contains("activity ListPageActivity title \"EXHIBITIONS\"", output);
            Assert.Contains("#listTitle \"Woven Futures\"", output);
        }
    }
}
