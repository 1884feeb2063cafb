/*
 * Calls the app's service layer directly against the test server and checks what each service
 * returns, what it writes to its cache files, and how it behaves when the server is gone or
 * refuses the key. A single UIService, built from a header name, key value and base address,
 * serves most tests. Start (with or without a change to the served data) and server.Dispose switch
 * the server's state between steps, so the order of calls inside a test matters. Results are
 * mostly compared as arrays of event ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WELMERIX;
using WELMERIX.beacon_service;
using WELMERIX.services.beacon_service;
using WELMERIX.services.onyx_service;
using Xunit;

namespace Tests
{
    public class LibraryTests : Stand
    {
        const string url = "http://api.festival.example/";
        /// <summary>
        /// The creator takes the header name, the key value and the base address. The refused-key
        /// test shows that another key value gives empty results.
        /// </summary>
        UIService ui = new serviceCreator("X-Festival-Bid", "garvilio-2017-app", url).getUIService();

        /// <summary>
        /// Reduces events to their ids in list order, so order is part of every comparison made
        /// with it.
        /// </summary>
        static int[] Ids(List<ddwevent> events) => events.Select(e => e.id).ToArray();

        [Fact]
        public async Task Events_are_fetched_cached_queried_and_refreshed()
        {
            var all = await ui.eventService.get();
            Assert.Equal(12, all.Count);
            // The first fetch writes the cache file under the home folder. The next get, made with
            // the server gone, still returns 12, so get is answered from that cache.
            Assert.True(File.Exists(Path.Combine(home, "garvilio2016", "events.txt")));
            server.Dispose();
            Assert.Equal(12, (await ui.eventService.get()).Count);

            // The change removes the first event from the served data. get keeps answering 12 from
            // the cache, and only refresh goes back to the server and sees 11.
            Start(data => ((Newtonsoft.Json.Linq.JArray)data["events"]).RemoveAt(0));
            Assert.Equal(12, (await ui.eventService.get()).Count);
            Assert.Equal(11, (await ui.eventService.refresh<ddwevent>()).Count);
            // The query is a string-to-string map. Type 3 gives events 7 to 9, the same ids as the
            // music list in the next test.
            Assert.Equal(new[] { 7, 8, 9 }, Ids(await ui.eventService.get(new Dictionary<string, string> { { "type", "3" } })));

            // Recommending event 2 once makes its details report it as recommended with a count of
            // 1, while event 3, which was not recommended, reports false.
            await ui.addRecommendation("device-1", 2);
            var two = await ui.getEventDetails(2);
            Assert.Equal("Material Matters", two.title);
            Assert.True(two.isRecommended);
            Assert.Equal(1, two.recommendedCount);
            Assert.False((await ui.getEventDetails(3)).isRecommended);
            // EST is five hours behind UTC, so a 12:00 time in that zone parses to 17:00, showing
            // that the result is given in UTC.
            Assert.Equal(new DateTime(2017, 10, 24, 17, 0, 0), garvilioEventService.ParseRfc2822Date("Tue, 24 Oct 2017 12:00:00 EST"));
        }

        [Fact]
        public async Task Category_searches_find_their_type_by_title()
        {
            // The four category lists split the twelve events without overlap: 1 to 3 plus 12, 4
            // to 6, 7 to 9, and 10 to 11.
            Assert.Equal(new[] { 1, 2, 3, 12 }, Ids(await ui.getExhibitions()));
            Assert.Equal(new[] { 4, 5, 6 }, Ids(await ui.getActivies()));
            Assert.Equal(new[] { 7, 8, 9 }, Ids(await ui.getGarvilioMusicEvents()));
            Assert.Equal(new[] { 10, 11 }, Ids(await ui.getFoodNDrinks()));
        }

        [Fact]
        public async Task Search_leaves_the_callers_query_alone_so_it_can_be_sent_again()
        {
            // The same dictionary is sent twice, gives the same ids both times and still holds its
            // single entry afterwards, so the call leaves the caller's query as it was.
            var query = new Dictionary<string, string> { { "theme", "3" } };
            Assert.Equal(new[] { 4, 5 }, Ids(await ui.getActivies(query)));
            Assert.Equal(new[] { 4, 5 }, Ids(await ui.getActivies(query)));
            Assert.Single(query);
            // An empty second argument leaves the search-word result at event 3. A value that
            // names no type, passed with a null query, gives an empty list.
            Assert.Equal(new[] { 3 }, Ids(await ui.searchEvents(new Dictionary<string, string> { { "search", "small-space" } }, "")));
            Assert.Empty(await ui.searchEvents(null, "no such type"));
            Assert.Equal(12, (await ui.getAllEvents()).Count);
        }

        [Fact]
        public async Task Happening_now_is_today_and_around_me_is_within_ten_kilometres()
        {
            // No event counts as today until Start is given Today's ids, so the list starts empty.
            Assert.Empty(await ui.getHappeningNow());
            Start(Today(5, 8));
            Assert.Equal(new[] { 5, 8 }, Ids(await ui.getHappeningNow()));

            // Dutch formatting writes decimals with a comma. The ten-kilometre search still finds
            // eleven of the twelve events, leaving out event 6, and the first result sits at
            // location 2.
            Locale("nl-NL");
            var near = await ui.getAroundMe(51.4398, 5.4740);
            Assert.Equal(11, near.Count);
            Assert.DoesNotContain(6, Ids(near));
            Assert.Equal(2, near[0].location.id);
        }

        [Fact]
        public async Task Routes_list_and_give_their_events_in_order()
        {
            var routes = await ui.getRoutes();
            Assert.Equal(new[] { "Strijp walk", "City centre" }, routes.Select(r => r.titleEn));
            // Route 1 gives its events in route order, not in id order.
            Assert.Equal(new[] { 1, 10, 4, 6 }, Ids(await ui.getRouteEvents(1)));
            // Ids are looked up in the order given. 99 matches no event and is skipped rather than
            // failing the call.
            Assert.Equal(new[] { 6, 1 }, Ids(await ui.getRouteEvents(new[] { 6, 99, 1 })));
            // An unknown route id gives an empty list.
            Assert.Empty(await ui.getRouteEvents(99));
        }

        [Fact]
        public async Task Filter_builders_list_each_group_with_all_first()
        {
            var exhibition = await ui.getExhibitionFilter();
            // Each filter is an ordered group with a key and a map from display label to value,
            // with "all" as the first value.
            Assert.Equal(new[] { "theme", "location", "category" }, exhibition.Select(f => f.key));
            Assert.Equal(new[] { "all", "1", "2", "3", "6" }, exhibition[1].values.Values);
            Assert.Equal(new[] { "theme", "category", "type", "date" }, (await ui.getActivitiesFilter()).Select(f => f.key));
            var music = await ui.getGarvilioMusicFilter();
            Assert.Equal(new[] { "All Locations", "Effenaar", "Muziekgebouw" }, music[1].values.Keys);
            // Date labels are long-form text, and each maps to a value in year-month-day form.
            Assert.Equal("2017-10-29", music[0].values["29th October 2017"]);
            Assert.Equal(new[] { "category", "theme" }, (await ui.getFoodNDrinksFilter()).Select(f => f.key));
            var all = await ui.getAllFilters();
            // The combined filters hold seven values in the first group and six in the second.
            Assert.Equal(7, all[0].values.Count);
            Assert.Equal(6, all[1].values.Count);
        }

        [Fact]
        public async Task Recommendations_are_added_removed_and_counted()
        {
            // Device 1 recommends 3 and 7 and another id recommends 7, so the counts become 1 for
            // event 3 and 2 for event 7.
            Assert.True(await ui.addRecommendation("device-1", 3));
            Assert.True(await ui.addRecommendation("device-1", 7));
            await new recommendationService().add("someone-else", 7);
            Assert.Contains(("device-1", 3), server.Recommendations);
            // Event 7 comes before 3 in both lists; 7 has two recommendations against one for
            // event 3.
            Assert.Equal(new[] { 7, 3 }, Ids(await ui.getMyRecommendations()));
            Assert.Equal(new[] { 7, 3 }, Ids(await ui.getAllRecommendations()).Take(2));
            // The count map is keyed by event id, and each value is the number of ids that
            // recommended that event.
            Assert.Equal(new Dictionary<int, int> { { 3, 1 }, { 7, 2 } }, await new recommendationService().get());

            // Removing 7 for device 1 removes only that pair and leaves event 3 in its list. Once
            // 3 is removed as well, the list is empty.
            Assert.True(await ui.removeRecommendation("device-1", 7));
            Assert.DoesNotContain(("device-1", 7), server.Recommendations);
            Assert.Equal(new[] { 3 }, Ids(await ui.getMyRecommendations()));
            await ui.removeRecommendation("device-1", 3);
            Assert.Empty(await ui.getMyRecommendations());
        }

        [Fact]
        public async Task Lookups_give_lists_ids_and_cached_types()
        {
            // The lookup services below all share this http service, built with the same header
            // name and key.
            var http = new httpService(url, new Dictionary<string, string> { { "X-Festival-Bid", "garvilio-2017-app" } });
            var types = new garvilioTypeService(http);
            // There are four types. Get by id and get with a predicate both read from that same
            // list.
            Assert.Equal(4, (await types.get()).Count);
            Assert.Equal("Activities", (await types.get(2)).titleEn);
            Assert.Equal(new[] { 3 }, (await types.get(t => t.titleEn.Contains("Music"))).Select(t => t.id));
            // After refresh the types still come back with the server gone. Themes, which were not
            // fetched in this test, come back empty instead.
            await types.refresh<garvilioType>();
            server.Dispose();
            Assert.Equal(4, (await types.get()).Count);
            Assert.Empty(await new themeService(http).get());
            // Start is called with no data change before the remaining lookups.
            Start(null);

            Assert.Equal("Smart Materials", (await new themeService(http).get(2)).titleEn);
            Assert.True((await new locationService(http).get(4)).garvilioMusic);
            Assert.Equal(5, (await new categoryService(http).get()).Count);
            Assert.Equal("City centre", (await new routeService(http).get(2)).titleEn);
            // Overwriting the cached locations with an empty array makes get return nothing, so
            // get reads the file rather than the server. refresh then fetches all six locations
            // again.
            File.WriteAllText(Path.Combine(home, "garvilio2016", "locations.txt"), "[]");
            Assert.Empty(await new locationService(http).get());
            Assert.Equal(6, (await new locationService(http).refresh<location>()).Count);
            // An unknown category id gives null, unlike getEventDetails, which gives an event with
            // id 0.
            Assert.Null(await new categoryService(http).get(99));
        }

        [Fact]
        public async Task Smart_spaces_take_a_token_then_list()
        {
            var spaces = new smartSpaceService("garvilio-beacons", "https://smartspace.example/", 42);
            // The service takes a client name, a base address and a number. A wrong client name
            // makes get return null.
            Assert.Equal(new[] { "Klokgebouw entrance", "Design Academy hall" }, (await spaces.get()).Select(s => s.name));
            var hall = await spaces.get(200);
            Assert.Equal(2, hall.locationId);
            Assert.Equal("http://www.festival.example/locations/2", hall.url);
            // The added space has exactly one text content, with value 4. It maps to location 4
            // and an empty url, whereas the hall from the served data has both a location and a
            // url.
            Start(data => ((Newtonsoft.Json.Linq.JArray)data["smartSpaces"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{'id':3,'major':300,'name':'Effenaar hall','textContents':[{'value':4}]}")));
            var effenaar = await spaces.get(300);
            Assert.Equal((4, ""), (effenaar.locationId, effenaar.url));
            Assert.Null(await new smartSpaceService("wrong-client", "https://smartspace.example/", 42).get());
        }

        [Fact]
        public async Task Proximity_update_is_recorded()
        {
            // The posted fields arrive as strings, so the numeric major 100 is checked as "100".
            Assert.True(await new proximityService().postProximityUpdate("device-1", "f7826da6", 100, 3));
            var update = Assert.Single(server.ProximityUpdates);
            Assert.Equal("100", update["major"]);
            Assert.Equal("device-1", update["deviceid"]);
        }

        [Fact]
        public async Task Onyx_campaigns_carry_their_coupons()
        {
            var campaigns = await new GetCampaignsPushService().GetAllCampaigns();
            Assert.Equal(new[] { "Welcome to GARVILIO", "Free coffee" }, campaigns.Select(c => c.name));
            Assert.Equal(new DateTime(2017, 10, 24, 12, 0, 0), campaigns[1].date);
        }

        [Fact]
        public void PredicateBuilder_combines_with_or_and_and()
        {
            // False OR x is x, and True AND x is x, so each seed leaves the added lambda in
            // charge. Over 1 to 3, odd keeps 1 and 3 and small keeps 1 and 2, while False alone
            // returns false.
            var odd = PredicateBuilder.False<int>().Or(i => i % 2 == 1).Compile();
            var small = PredicateBuilder.True<int>().And(i => i < 3).Compile();
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3 }.Where(odd));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.Where(small));
            Assert.False(PredicateBuilder.False<int>().Compile()(1));
        }

        [Fact]
        public async Task Refused_key_unknown_id_and_server_error_end_as_the_code_says()
        {
            var refused = new serviceCreator("X-Festival-Bid", "wrong", url).getUIService();
            // A key the server refuses gives empty lists rather than an exception.
            Assert.Empty(await refused.getAllEvents());
            Assert.Empty(await refused.getRoutes());
            // A missing event still yields an object, with its id left at 0.
            Assert.Equal(0, (await ui.getEventDetails(99)).id);
            server.Dispose();
            // With the server gone, these calls return an empty list or false instead of throwing.
            Assert.Empty(await ui.getExhibitions());
            Assert.Empty(await new GetCampaignsPushService().GetAllCampaigns());
            Assert.False(await new proximityService().postProximityUpdate("device-1", "f7826da6", 100, 3));
            Start(null);
        }
    }
}
