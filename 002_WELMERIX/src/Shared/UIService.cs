/*
 * Sits between the UI screens and the data services. It turns screen-level requests, such as
 * exhibitions, activities, music, food, nearby or today's events, into query dictionaries for the
 * event service. It also builds the filter lists those screens display. Recommendations are added,
 * removed and read through a recommendation service the class creates itself, then joined against
 * the full event list. Filter lists are dictionaries from display label to query value, each
 * starting with an "all" entry, filled from the theme, location, category and type services. Most
 * public methods catch every exception, write it to debug output and return false, an empty list
 * or a partly filled result; the route list, all-events and event-details calls let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Globalization;
using System.Linq.Expressions;

namespace WELMERIX
{
    public class UIService
    {
        public Boolean isGarvilioMusic;
        public garvilioEventService eventService;
        garvilioTypeService typeService;
        themeService themeService;
        locationService locService;
        categoryService catService;
        routeService routesService;
        recommendationService recService;
        public Dictionary<string, string> selectedFilters = new Dictionary<string, string>();
        /// <summary>
        /// Starts as "all", the same value that every filter dictionary built here uses for its
        /// catch-all entry.
        /// </summary>
        public string selectedArea = "all";

        public UIService(garvilioEventService _eventService, garvilioTypeService _typeService, themeService _themeService, locationService _locationService, categoryService _categoryService, routeService _routesService)
        {
            eventService = _eventService;
            typeService = _typeService;
            themeService = _themeService;
            locService = _locationService;
            catService = _categoryService;
            routesService = _routesService;
            // Unlike the other five services, the recommendation service is not passed in; each
            // UIService builds its own, so it cannot be swapped through the constructor.
            recService = new recommendationService();
        }

        public async Task<bool> addRecommendation(string deviceId, int evendId)
        {
            try
            {
                // Returns whatever the recommendation service reports; any exception becomes false
                // instead of reaching the caller.
                return await recService.add(deviceId, evendId).ConfigureAwait(false);
            }
            catch (Exception ex)
            {

                Debug.WriteLine("Got excpetion" + ex.Message);
                return false;
            }


        }

        public async Task<bool> removeRecommendation(string deviceId, int evendId)
        {
            try
            {
                // Mirrors addRecommendation: the service's result is passed through, and any
                // exception becomes false.
                return await recService.remove(deviceId, evendId).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return false;
            }

        }

        public async Task<List<ddwevent>> getAllRecommendations()
        {
            var returnList = new List<ddwevent>();
            try
            {
                var allRecommendations = await eventService.getAllRecommendedEvents().ConfigureAwait(false);
                // Sorted so the most recommended event comes first; counts 2, 9, 5 come back as 9,
                // 5, 2. On failure the caller gets an empty list, never null.
                return allRecommendations.OrderByDescending(x => x.recommendedCount).ToList();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }
        }

        public async Task<List<ddwevent>> getMyRecommendations()
        {
            var returnList = new List<ddwevent>();
            try
            {
                // The ids from getYou are each matched against the full event list. Ids with no
                // matching event are skipped, and a repeated id adds the same event twice.
                var recommendations = await recService.getYou().ConfigureAwait(false);
                var events = await eventService.get().ConfigureAwait(false);
                // If either service returns null, the result is an empty list rather than an
                // exception.
                if (recommendations != null && events != null)
                {
                    foreach (var rc in recommendations)
                    {
                        var evt = events.FirstOrDefault(x => x.id == rc);
                        if (evt != null)
                        {
                            returnList.Add(evt);
                        }
                    }
                }
                // OrderByDescending is a stable sort, so events with equal counts keep the order
                // in which their ids were returned.
                return returnList.OrderByDescending(x => x.recommendedCount).ToList();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }


        }

        public async Task<List<ddwevent>> searchEvents(Dictionary<string, string> queries, string filterType)
        {
            var returnList = new List<ddwevent>();
            try
            {
                // Zero means no type restriction. It stays zero when filterType is empty or the
                // type lookup returns null.
                int typeId = 0;
                if (filterType != string.Empty)
                {
                    // The type is found by a case-insensitive substring match on the English
                    // title, so "Exhibition" also matches a title such as "Exhibitions". Only the
                    // first match is used.
                    var types = await typeService.get(x => x.titleEn.ToLower().Contains(filterType.ToLower()));
                    if (types != null)
                    {
                        // If the lookup returns an empty list, First throws, and the catch below
                        // returns an empty list without running the search.
                        typeId = types.First().id;
                    }
                }
                if (queries == null)
                {
                    queries = new Dictionary<string, string>();
                }
                if (typeId != 0)
                {
                    // The dictionary is copied, so the caller's dictionary is not changed. The
                    // indexer overwrites any "type" entry already present; with queries {theme: 3}
                    // and a matched type id 4, the service receives {theme: 3, type: 4}.
                    queries = new Dictionary<string, string>(queries) { ["type"] = typeId.ToString() };
                }

                // returnList is replaced only on success, so an exception here still returns the
                // initially empty list.
                returnList = await eventService.get(queries).ConfigureAwait(false);

                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }

        }

        public async Task<List<ddwevent>> getExhibitions(Dictionary<string, string> queries = null)
        {
            var returnList = new List<ddwevent>();
            try
            {
                // searchEvents turns this label into a type id and already catches its own
                // exceptions, returning an empty list on failure.
                var filterType = "Exhibition";

                returnList = await searchEvents(queries, filterType).ConfigureAwait(false);

                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }
        }

        public async Task<List<ddwevent>> getActivies(Dictionary<string, string> queries = null)
        {

            var returnList = new List<ddwevent>();
            try
            {
                // Same flow as getExhibitions with a different label. Because the match is a
                // substring test, this text must appear within some type's English title.
                var filterType = "Activities";
                returnList = await searchEvents(queries, filterType).ConfigureAwait(false);
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }


        }

        public async Task<List<ddwevent>> getGarvilioMusicEvents(Dictionary<string, string> queries = null)
        {
            var returnList = new List<ddwevent>();
            try
            {
                // Both sides are lower-cased before matching, so capitalisation here does not
                // affect which type is found.
                var filterType = "garvilio music";
                returnList = await searchEvents(queries, filterType).ConfigureAwait(false);
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }

        }

        public async Task<List<ddwevent>> getFoodNDrinks(Dictionary<string, string> queries = null)
        {
            var returnList = new List<ddwevent>();
            try
            {

                // The ampersand and spaces are part of the matched text, so a type title must
                // contain this exact sequence of characters.
                var filterType = "Food & drinks";
                returnList = await searchEvents(queries, filterType).ConfigureAwait(false);
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }


        }

        public async Task<List<ddwevent>> getAroundMe(double lat, double lon)
        {
            var returnList = new List<ddwevent>();
            try
            {
                var queries = new Dictionary<string, string>();
                // InvariantCulture keeps the decimal separator a point, so 51.44 is sent as
                // "51.44" even where the device culture would write "51,44".
                queries.Add("lat", lat.ToString(CultureInfo.InvariantCulture));
                queries.Add("long", lon.ToString(CultureInfo.InvariantCulture));
                // The range is a fixed value, sent as a string like every other query value.
                queries.Add("range", "10000");
                returnList = await eventService.get(queries).ConfigureAwait(false);
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }
        }

        public async Task<List<ddwevent>> getHappeningNow()
        {
            var returnList = new List<ddwevent>();
            try
            {
                var queries = new Dictionary<string, string>();
                // Uses the device's local date, formatted year-month-day, the same shape as the
                // values in the date filter.
                queries.Add("date", DateTime.Now.ToString("yyyy-MM-dd"));
                returnList = await eventService.get(queries).ConfigureAwait(false);
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }
        }

        private List<ddwevent> eventPredicateResult(List<ddwevent> events, params int[] ids)
        {
            List<ddwevent> result = new List<ddwevent>();
            try
            {
                // Starting from False makes the OR chain match nothing when ids is empty. Each id
                // adds one alternative, so ids 3 and 5 give type.id == 3 || type.id == 5.
                var predicate = PredicateBuilder.False<ddwevent>();
                foreach (var temp in ids)
                {
                    // The foreach variable is fresh on each pass, so each clause captures its own
                    // id rather than the last one.
                    predicate = predicate.Or(p => p.type.id.Equals(temp));
                }
                // AsQueryable lets the built expression be applied to the in-memory list. An event
                // with a null type throws here, and the catch then returns an empty list.
                result = events.AsQueryable().Where(predicate).ToList();
                return result;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return result;
            }

        }

        async Task<List<garvilioType>> typePredicateResult(params string[] searchItems)
        {
            List<garvilioType> result = new List<garvilioType>();
            try
            {
                // Same OR-chain pattern as eventPredicateResult, using a case-insensitive
                // substring test per search term. With no terms, nothing matches.
                var predicate = PredicateBuilder.False<garvilioType>();
                foreach (var temp in searchItems)
                {
                    predicate = predicate.Or(p => p.titleEn.ToLower().Contains(temp.ToLower()));
                }
                // Every type is fetched and filtered locally, whereas searchEvents hands its
                // predicate to the type service.
                var types = await typeService.get().ConfigureAwait(false);
                result = types.AsQueryable().Where(predicate).ToList();
                return result;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return result;
            }

        }

        public async Task<List<ddwroute>> getRoutes()
        {
            // There is no try/catch here, so a failure in the route service reaches the caller.
            return await routesService.get().ConfigureAwait(false);
        }
        public async Task<List<ddwevent>> getRouteEvents(int[] garvilioEventIds)
        {
            var returnList = new List<ddwevent>();
            try
            {
                // Results follow the order of garvilioEventIds, not the service's order. Ids with
                // no event are skipped, and a null array throws, which returns the empty list.
                var allEvents = await eventService.get().ConfigureAwait(false);
                foreach (var temp in garvilioEventIds)
                {

                    var evt = allEvents.FirstOrDefault(x => x.id == temp);
                    if (evt != null)
                    {
                        returnList.Add(evt);
                    }
                }
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }



        }

        public async Task<List<ddwevent>> getRouteEvents(int routeId)
        {
            var returnList = new List<ddwevent>();
            try
            {
                Debug.WriteLine("getRouteEvents:calling service");
                // The lookup is delegated to the route service by route id; the debug lines mark
                // when the call starts and when it returns.
                returnList = await routesService.getRouteEvents(routeId);
                Debug.WriteLine("getRouteEvents:Got Results");
                return returnList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return returnList;
            }


        }

        public async Task<List<ddwevent>> getAllEvents(Dictionary<string, string> queries = null)
        {
            // queries may be null; it is passed to the event service as is, and exceptions are not
            // caught.
            return await eventService.get(queries).ConfigureAwait(false) ;
            
        }

        public async Task<ddwevent> getEventDetails(int id)
        {
            // Fetches a single event by id; exceptions reach the caller.
            return await eventService.get(id).ConfigureAwait(false);
        }

        public async Task<List<filter>> getExhibitionFilter()
        {
            // Each filter pairs a heading, the query key its chosen value is sent under, and a
            // label-to-value dictionary. The helpers are awaited one after another, and each
            // catches its own errors, so a failing source leaves its filter in place with fewer or
            // no entries.
            List<filter> filters = new List<filter>();
            try
            {
                var areaDic = setAreaFilterData();
                filters.Add(new filter
                {
                    title = "Theme",
                    key = "theme",
                    values = await setThemesFilterData().ConfigureAwait(false)
                });
                // Passing false keeps only the locations not flagged for music.
                filters.Add(new filter
                {
                    title = "Location",
                    key = "location",
                    values = await setLocationFilterData(false).ConfigureAwait(false)
                });
                // As with locations, false keeps only the categories not flagged for music.
                filters.Add(new filter
                {
                    title = "Disciplines",
                    key = "category",
                    values = await setCategoryFilterData(false).ConfigureAwait(false)
                });
                
                return filters;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return filters;
            }

           
         }
        public async Task<List<filter>> getActivitiesFilter()
        {
            // Themes, non-music categories and all types come from services; the date list is
            // fixed and needs no service call.
            List<filter> filters = new List<filter>();
            try
            {
                var areaDic = setAreaFilterData();
                filters.Add(new filter
                {
                    title = "Theme",
                    key = "theme",
                    values = await setThemesFilterData().ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Disciplines",
                    key = "category",
                    values = await setCategoryFilterData(false).ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Type",
                    key = "type",
                    values = await setTypeFilterData().ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Date",
                    key = "date",
                    values = setDateFilterData()
                });
                return filters;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return filters;
            }

           
        }
        public async Task<List<filter>> getGarvilioMusicFilter()
        {
            // The music screen passes true to both helpers, so only locations and categories
            // flagged for music are listed, with categories shown under the heading Genre.
            List<filter> filters = new List<filter>();
            try
            {
                filters.Add(new filter
                {
                    title = "Date",
                    key = "date",
                    values = setDateFilterData()
                });
                filters.Add(new filter
                {
                    title = "Location",
                    key = "location",
                    values = await setLocationFilterData(true).ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Genre",
                    key = "category",
                    values = await setCategoryFilterData(true).ConfigureAwait(false)
                });
                return filters;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return filters;
            }

            
        }
        public async Task<List<filter>> getFoodNDrinksFilter()
        {
            // Only category and theme filters are offered here, with categories limited to those
            // not flagged for music.
            List<filter> filters = new List<filter>();
            try
            {
                filters.Add(new filter
                {
                    title = "Disciplines",
                    key = "category",
                    values = await setCategoryFilterData(false).ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Theme",
                    key = "theme",
                    values = await setThemesFilterData().ConfigureAwait(false)
                });
                return filters;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return filters;
            }

        }
        /// <summary>
        /// Built locally with no service call. The first entry maps "All Dates" to "all", and each
        /// other entry maps a display label to a year-month-day value.
        /// </summary>
        Dictionary<string, string> setDateFilterData()
        {
            var dates = new Dictionary<string, string>();
            dates.Add("All Dates", "all");
            dates.Add("21st October 2017", "2017-10-21");
            dates.Add("22nd October 2017", "2017-10-22");
            dates.Add("23rd October 2017", "2017-10-23");
            dates.Add("24th October 2017", "2017-10-24");
            dates.Add("25th October 2017", "2017-10-25");
            dates.Add("26th October 2017", "2017-10-26");
            dates.Add("27th October 2017", "2017-10-27");
            dates.Add("28th October 2017", "2017-10-28");
            dates.Add("29th October 2017", "2017-10-29");
            return dates;
        }

        /// <summary>
        /// Maps area labels to short query values, starting with the "all" entry; no service is
        /// called.
        /// </summary>
        Dictionary<string, string> setAreaFilterData()
        {
            var areaDic = new Dictionary<string, string>();
            areaDic.Add("All Areas", "all");
            areaDic.Add("Central Area", "central");
            areaDic.Add("Strijp Area", "strijp");
            areaDic.Add("East Area", "east");
            areaDic.Add("Other locations", "other");
            return areaDic;
        }
        public async Task<List<filter>> getAllFilters()
        {
            // Passing getAll as true makes the location and category helpers ignore the music flag
            // and list every entry.
            List<filter> filters = new List<filter>();
            try
            {
                filters.Add(new filter
                {
                    title = "Location",
                    key = "location",
                    values = await setLocationFilterData(false, true).ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Disciplines",
                    key = "category",
                    values = await setCategoryFilterData(false, true).ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Theme",
                    key = "theme",
                    values = await setThemesFilterData().ConfigureAwait(false)
                });
                filters.Add(new filter
                {
                    title = "Type",
                    key = "type",
                    values = await setTypeFilterData().ConfigureAwait(false)
                });
                return filters;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return filters;
            }
        }

     
        /// <summary>
        /// Keys are English titles and values are ids as strings. Dictionary.Add throws on a
        /// repeated title, and the catch then returns the entries added so far, so later themes are
        /// left out.
        /// </summary>
        async Task<Dictionary<string, string>> setThemesFilterData()
        {
            var themes = new Dictionary<string, string>();
            try
            {
                // If this call throws, the catch returns an empty dictionary without even the "All
                // Themes" entry.
                var themesList = await this.themeService.get().ConfigureAwait(false);
                themes.Add("All Themes", "all");
                foreach (var temp in themesList)
                {
                    themes.Add(temp.titleEn, temp.id.ToString());
                }
                return themes;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return themes;
            }

        }
        /// <summary>
        /// With getAll false, only locations whose music flag equals garvilioMusic are kept, for
        /// example true for the music screen and false for exhibitions. With getAll true, the flag
        /// is ignored.
        /// </summary>
        async Task<Dictionary<string, string>> setLocationFilterData(Boolean garvilioMusic,Boolean getAll=false)
        {
            var locations = new Dictionary<string, string>();
            try
            {


                var locationsList = await this.locService.get().ConfigureAwait(false);
                locations.Add("All Locations", "all");
                var locationsListToAdd = new List<location>();
                if (!getAll)
                {
                    locationsListToAdd = locationsList.Where(x => x.garvilioMusic == garvilioMusic).ToList();
                }
                else
                {
                    locationsListToAdd = locationsList.ToList();
                }
                foreach (var temp in locationsListToAdd)
                {
                    // Keyed by title rather than titleEn, unlike the other helpers. A repeated
                    // title throws in Add, and the catch returns what was added so far.
                    locations.Add(temp.title, temp.id.ToString());
                }

                return locations;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return locations;
            }

        }
        /// <summary>
        /// Same selection rules as setLocationFilterData, applied to categories and keyed by
        /// English title; a repeated title stops the list at that point.
        /// </summary>
        async Task<Dictionary<string, string>> setCategoryFilterData(Boolean garvilioMusic, Boolean getAll = false)
        {
            var categories = new Dictionary<string, string>();
            try
            {

                var categoryList = await this.catService.get().ConfigureAwait(false);
                categories.Add("All Categories", "all");
                var categoryListToAdd = new List<category>();
                if (!getAll)
                {
                    categoryListToAdd = categoryList.Where(x => x.garvilioMusic == garvilioMusic).ToList();
                }
                else
                {
                    categoryListToAdd = categoryList.ToList();
                }
                foreach (var temp in categoryListToAdd)
                {
                    categories.Add(temp.titleEn, temp.id.ToString());
                }

                return categories;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return categories;
            }


        }
        /// <summary>
        /// Types carry no music flag here, so every type returned by the service is listed after
        /// the "All Types" entry.
        /// </summary>
        async Task<Dictionary<string, string>> setTypeFilterData()
        {
            var typeList = new Dictionary<string, string>();
            try
            {
                var types = await typeService.get().ConfigureAwait(false);
                typeList.Add("All Types", "all");

                foreach (var temp in types)
                {
                    typeList.Add(temp.titleEn, temp.id.ToString());
                }
                return typeList;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Got excpetion" + ex.Message);
                return typeList;
            }
        }
    }
}
