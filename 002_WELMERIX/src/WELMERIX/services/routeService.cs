/*
 * Reads routes from the remote "routes" endpoint on every call, with no local storage, and
 * converts JSON arrays into ddwroute objects field by field. get(int) filters the full list from
 * get(). getRouteEvents asks the same endpoint for one route and hands that route's events array
 * to garvilioEventService's static serialize. Failures are caught and returned as null, while an
 * absent response or a missing events array gives an empty list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELMERIX
{
    /// <summary>
    /// Unlike garvilioTypeService, this class does not derive from localStorageService, so nothing
    /// here reads or writes stored copies.
    /// </summary>
    public class routeService : IRepository<ddwroute>
    {
        /// <summary>
        /// main http service
        /// </summary>
        private readonly httpService http;

        /// <summary>
        /// selector to the right api extention
        /// </summary>
        static string baseExtention = "routes";

        /// <summary>
        /// default constructor
        /// </summary>
        public routeService(httpService _http)
        {
            http = _http;
        }

        /// <summary>
        /// grabs all routes
        /// </summary>
        /// <returns></returns>
        public async Task<List<ddwroute>> get()
        {
            try
            {
                var result = new List<ddwroute>();
                // A null response leaves result as the empty list.
                var rawresult = await http.authGet(baseExtention, null).ConfigureAwait(false);

                if (rawresult != null)
                {
                    var jresult = JArray.Parse(rawresult);
                    if (jresult != null)
                    {
                        result = serialize(jresult);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception, such as a response that is not a JSON array, yields null.
                return null;
            }
        }

        /// <summary>
        /// gets the events of 1 route from the api
        /// </summary>
        /// <param name="routeId"></param>
        /// <returns></returns>
        public async Task<List<ddwevent>> getRouteEvents(int routeId)
        {
            var retVal = new List<ddwevent>();
            try
            {
                var keyValues = new Dictionary<string, string>();
                keyValues.Add("id",routeId.ToString());
                // Uses the same endpoint as get(), with an "id" entry holding the route id and a
                // third argument of true. The response is read as a JSON object, not as an array.
                var response = await http.authGet(baseExtention,keyValues, true).ConfigureAwait(false);
                if (response != null)
                {
                    // The indexer gives null for a missing key, and the as cast gives null when
                    // events is not an array; both leave retVal empty. A top-level array makes
                    // JObject.Parse throw, and the catch then returns null.
                    var jevents = JObject.Parse(response)["events"] as JArray;
                    if (jevents != null)
                    {
                        retVal = await garvilioEventService.serialize(jevents).ConfigureAwait(false);
                    }
                }
                return retVal;
            }
            catch(Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// gets 1 route
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ddwroute> get(int id)
        {
            try
            {
                var result = new ddwroute();
                var routes = await get().ConfigureAwait(false);
                if (routes != null)
                {
                    // If get() returned null, the fresh ddwroute created above (id 0, null
                    // strings) is returned. An unmatched id gives null from FirstOrDefault.
                    result = routes.FirstOrDefault(x => x.id == id);
                }
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// serializes a list of objects
        /// </summary>
        /// <param name="routeJlist"></param>
        /// <returns></returns>
        public static List<ddwroute> serialize(JArray routeJlist)
        {
            if (routeJlist != null)
            {
                var allRoutes = new List<ddwroute>();
                foreach (var o in routeJlist)
                {
                    try
                    {
                        // A failing element comes back from serialize(JToken) as null and is added
                        // to the list as null, because that method catches its own exceptions.
                        allRoutes.Add(serialize(o));
                    }
                    catch (Exception e)
                    {
                    }
                }
                return allRoutes;
            }
            return null;
        }

        public static ddwroute serialize(JToken c)
        {
            try
            {
                ddwroute a = new ddwroute();
                // Missing fields get defaults: {"id":7,"titleNl":"A"} becomes id 7, titleNl "A",
                // titleEn "" and imageUrl "".
                a.id = c.Value<int?>("id") ?? 0; a.titleEn = c.Value<string>("titleEn") ?? ""; a.titleNl = c.Value<string>("titleNl") ?? ""; a.imageUrl = c.Value<string>("imageUrl") ?? "";
                return a;
            }
            catch (Exception e)
            {
                return null;
            }

        }
    }
}
