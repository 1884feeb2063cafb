/*
 * Provides locations from a locally stored copy of the remote "locations" list, falling back to
 * the endpoint when nothing is stored. It extends localStorageService, whose fetch and write
 * supply and save the stored JSON text, and it uses the shared httpService for requests. get()
 * reads the stored copy or downloads. refresh downloads, writes and then re-reads through get().
 * get(int) filters the full list by id. Per-item parsing turns missing fields into defaults.
 */
using WELMERIX.storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELMERIX
{
    public class locationService : localStorageService, IRepository<location>
    {
        /// <summary>
        /// main http service
        /// </summary>
        private readonly httpService http;

        /// <summary>
        /// selector to the right api extention
        /// </summary>
        static string baseExtention = "locations";

        /// <summary>
        /// default constructor
        /// </summary>
        public locationService(httpService _http) : base("garvilio2016", "locations.txt")
        {
            http = _http;
        }

        /// <summary>
        /// grabs from the storage, and if there is no new file or nothing retrieved, we grab new data
        /// </summary>
        /// <returns></returns>
        public async Task<List<location>> get()
        {
            try
            {
                var file = await fetch().ConfigureAwait(false);
                var result = new List<location>();
                if(file == null)
                {
                    // This branch only parses the download; it does not call write.
                    var rawresult = await http.authGet(baseExtention, null).ConfigureAwait(false);
                    if (rawresult != null)
                    {
                        var jresult = JArray.Parse(rawresult);
                        if (jresult != null)
                        {
                            result = serialize(jresult);
                        }
                    }
                }
                else
                {
                    // Stored text that isn't a JSON array makes Parse throw, and get() then
                    // returns null.
                    result = serialize(JArray.Parse(file));
                }
                
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// grabs all the data again from the remote     
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public async override Task<List<T>> refresh<T>()
        {
            try
            {
                var rawresult = await http.authGet(baseExtention, null).ConfigureAwait(false);
                if (rawresult != null)
                {
                    // If the download fails, nothing is written, so the get() below still returns
                    // whatever was stored before.
                    await write(rawresult).ConfigureAwait(false);
                }
                // The as cast yields a list only when T is location; for any other T the result is
                // null.
                return await get().ConfigureAwait(false) as List<T>;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// grabs 1 location
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<location> get(int id)
        {
            try
            {
                var result = new location();
                var locations = await get().ConfigureAwait(false);
                if (locations != null)
                {
                    // No match gives null; a null from get() leaves the default location created
                    // above.
                    result = locations.FirstOrDefault(x => x.id == id);
                }
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// serializes a bunch
        /// </summary>
        /// <param name="locationJlist"></param>
        /// <returns></returns>
        public static List<location> serialize(JArray locationJlist)
        {
            if (locationJlist != null)
            {
                var allLocations = new List<location>();
                foreach (var o in locationJlist)
                {
                    try
                    {
                        // A null from the per-item serialize is added to the list unchanged.
                        allLocations.Add(serialize(o));
                    }
                    catch (Exception e)
                    {
                    }
                }
                return allLocations;
            }
            return null;
        }

        /// <summary>
        /// serializes 1 object
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static location serialize(JToken c)
        {
            try
            {
                location a = new location();
                a.id = c.Value<int?>("id") ?? 0; a.title = c.Value<string>("title") ?? ""; a.street = c.Value<string>("street") ?? ""; a.postalCode = c.Value<string>("postalCode") ?? "";
                // Missing coordinates become 0.0 rather than null.
                a.city = c.Value<string>("city") ?? ""; a.latitude = c.Value<double?>("latitude") ?? 0.0; a.longitude = c.Value<double?>("longitude") ?? 0.0; a.garvilioMusic = c.Value<bool?>("garvilioMusic") ?? false; a.area = c.Value<string>("area") ?? ""; a.imageUrl = c.Value<string>("imageUrl") ?? "";
                return a;
            }
            catch (Exception e)
            {
                return null;
            }

        }
    }
}
