/*
 * Covers the routes screen, where a chosen route lists its events in route order and maps them.
 * Also covers the personal list, which is built from recommendations made on exhibition details.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>RoutesActivity and MyGARVILIOActivity.</summary>
    public class RoutesTests : AppTests
    {
        [Fact]
        public void A_route_lists_its_events_in_order_and_maps_them_with_a_polyline()
        {
            phone.Launch();
            phone.Tap("routes_container");
            Assert.Equal(new[] { "Strijp walk", "City centre" }, phone.Texts("routeTitle"));
            // Row 1 is the second route. Its four events come in route order, and the route list
            // shows no tabs.
            phone.Row(1);
            Assert.Equal(new[] { "Homes of Tomorrow", "Material Matters", "Light Lines", "Jazz at the Heuvel" }, phone.Texts("listTitle"));
            Assert.DoesNotContain("#tabContainer", phone.Screen());
            phone.Menu("itemSort");
            var lines = phone.Screen().Split('\n');
            // One marker per event, each with the same label, and a polyline of five points whose
            // last point is its first, closing the line over the four events.
            Assert.Equal(4, lines.Count(l => l.StartsWith("marker ") && l.EndsWith("\"Go here\"")));
            Assert.Contains("polyline 51.4347,5.4821 51.440799999999996,5.474 51.4347,5.4817 51.4385,5.479 51.4347,5.4821", lines);
        }

        [Fact]
        public void My_garvilio_lists_what_was_recommended()
        {
            phone.Launch();
            phone.Tap("myGARVILIO_container");
            Assert.Equal("You have not recommended any events yet", phone.Text("textShowNoData"));
            phone.Back();
            phone.Tap("exhibition_container");
            // Recommends exhibitions 0 and 1 from their details, going back to the list between
            // the two.
            phone.Row(0);
            phone.Tap("tab_route_container");
            phone.Back();
            phone.Row(1);
            phone.Tap("tab_route_container");
            phone.Back();
            phone.Back();

            phone.Tap("myGARVILIO_container");
            Assert.Equal(new[] { "Material Matters", "Light Lines" }, phone.Texts("listTitle"));
            // Tapping recommend on an already recommended event withdraws it, and on the way back
            // the list drops to one title.
            phone.Row(1);
            phone.Tap("tab_route_container");
            phone.Back();
            Assert.Equal(new[] { "Material Matters" }, phone.Texts("listTitle"));
            Assert.DoesNotContain("#textShowNoData", phone.Screen());
        }
    }
}
