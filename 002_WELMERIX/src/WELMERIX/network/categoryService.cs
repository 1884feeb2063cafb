/*
 * Loads categories from the remote "categories" endpoint through the shared httpService and turns
 * the returned JSON array into category objects. get() makes the request and hands the parsed
 * array to the list serialize, which calls the per-item serialize for each element. get(int)
 * reuses get() and filters by id in memory, so every lookup costs one full request. Failures come
 * back as null results rather than exceptions.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Serialization;
using System.Linq.Expressions;

namespace WELMERIX
{
    public class categoryService : IRepository<category>
    {
        /// <summary>
        /// main http service
        /// </summary>
        private readonly httpService http;

        /// <summary>
        /// selector to the right api extention
        /// </summary>
        static string baseExtention = "categories";

        /// <summary>
        /// default constructor
        /// </summary>
        public categoryService(httpService _http)
        {
            http = _http;
        }

        /// <summary>
        /// grabs all categories
        /// </summary>
        /// <returns></returns>
        public async Task<List<category>> get()
        {
            try
            {
                var result = new List<category>();
                // authGet yields null on a non-success status or a request error, which leaves the
                // empty list as the result. So an empty list can mean no categories or no
                // response, while null from this method means the body was not a parsable JSON
                // array.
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
        /// gets 1 category
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<category> get(int id)
        {
            try
            {
                var result = new category();
                var categories = await get().ConfigureAwait(false);
                if (categories != null)
                {
                    // FirstOrDefault gives null when no id matches, e.g. ids 1 and 2 with id 3. If
                    // get() itself returned null, the default category created above is returned
                    // instead.
                    result = categories.FirstOrDefault(x => x.id == id);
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
        /// <param name="categoryJlist"></param>
        /// <returns></returns>
        public static List<category> serialize(JArray categoryJlist)
        {
            if (categoryJlist != null)
            {
                var allCategories = new List<category>();
                foreach (var o in categoryJlist)
                {
                    try
                    {
                        // The per-item serialize returns null for an element it cannot read, and
                        // that null is added to the list as is.
                        allCategories.Add(serialize(o));
                    }
                    catch (Exception e)
                    {
                    }
                }
                return allCategories;
            }
            return null;
        }

        public static category serialize(JToken c)
        {
            try
            {
                category a = new category();
                // Missing fields fall back to 0, an empty string or false. A field whose value
                // can't be converted makes Value throw, and the catch then returns null for the
                // whole item.
                a.id = c.Value<int?>("id") ?? 0; a.titleEn = c.Value<string>("titleEn") ?? ""; a.titleNl = c.Value<string>("titleNl") ?? "";
                a.garvilioMusic = c.Value<bool?>("garvilioMusic") ?? false;
                return a;
            }
            catch (Exception e)
            {
                return null;
            }

        }
    }
}
