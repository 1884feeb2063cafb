/*
 * Fetches themes from the "themes" endpoint through the shared httpService and converts the JSON
 * array into theme objects. get() requests and parses, serialize(JArray) maps each element through
 * serialize(JToken), and get(int) downloads the whole list each time and picks one by id. Nothing
 * is stored locally, so every call makes a request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELMERIX
{
    public class themeService : IRepository<theme>
    {
        /// <summary>
        /// main http service
        /// </summary>
        private readonly httpService http;

        /// <summary>
        /// selector to the right api extention
        /// </summary>
        static string baseExtention = "themes";

        /// <summary>
        /// default constructor
        /// </summary>
        public themeService(httpService _http)
        {
            http = _http;
        }

        /// <summary>
        /// grabs all themes
        /// </summary>
        /// <returns></returns>
        public async Task<List<theme>> get()
        {
            try
            {
                var result = new List<theme>();
                // A null body (a non-success status or a request error) leaves the empty list. A
                // body that isn't a JSON array makes Parse throw, and the method returns null.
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
                return null;
            }
        }


        /// <summary>
        /// serializes a list of objects
        /// </summary>
        /// <param name="themeJlist"></param>
        /// <returns></returns>
        public static List<theme> serialize(JArray themeJlist)
        {
            if (themeJlist != null)
            {
                var allThemes = new List<theme>();
                foreach (var o in themeJlist)
                {
                    try
                    {
                        var t = serialize(o);
                        // Elements the per-item serialize cannot read come back null and are left
                        // out, so the list can be shorter than the array.
                        if (t != null) allThemes.Add(t);
                    }
                    catch (Exception e)
                    {
                    }
                }
                return allThemes;
            }
            return null;
        }

        public static theme serialize(JToken c)
        {
            try
            {
                theme a = new theme();
                // Absent fields become 0 or an empty string. An unconvertible value throws inside
                // Value, and the catch returns null.
                a.id = c.Value<int?>("id") ?? 0; a.titleEn = c.Value<string>("titleEn") ?? ""; a.titleNl = c.Value<string>("titleNl") ?? ""; a.imageUrl = c.Value<string>("imageUrl") ?? "";
                return a;
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// gets 1 theme
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<theme> get(int id)
        {
            try
            {
                var result = new theme();
                var themes = await get().ConfigureAwait(false);
                if (themes != null)
                {
                    // Gives null when no id matches, and the default theme above when get()
                    // returned null.
                    result = themes.FirstOrDefault(x => x.id == id);
                }
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
