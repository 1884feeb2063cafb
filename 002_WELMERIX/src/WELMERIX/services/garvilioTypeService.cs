/*
 * Loads the list of garvilioType items, preferring stored text from the localStorageService base
 * over the remote "types" endpoint, and converts JSON arrays into objects field by field. get() is
 * the single source: get(int) and get(predicate) filter its result, and refresh<T>() writes the
 * remote response to storage before returning get()'s result. Failures are swallowed and come back
 * as null or as an empty list, depending on the method, rather than as exceptions.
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
    public class garvilioTypeService : localStorageService, IRepository<garvilioType>
    {
        /// <summary>
        /// main http service
        /// </summary>
        private readonly httpService http;

        /// <summary>
        /// selector to the right api extention
        /// </summary>
        static string baseExtention = "types";

        /// <summary>
        /// default constructor
        /// </summary>
        public garvilioTypeService(httpService _http) : base("garvilio2016", "types.txt")
        {
            http = _http;
        }

        /// <summary>
        /// grabs data from localstorage or online
        /// </summary>
        /// <returns></returns>
        public async Task<List<garvilioType>> get()
        {
            try
            {
                // When fetch() returns text, the remote is never called. The remote response is
                // not written back here; only refresh<T>() does that.
                var file = await fetch().ConfigureAwait(false);
                var result = new List<garvilioType>();
                if (file == null)
                {
                    // A null response leaves result as the empty list, so a remote that returns
                    // nothing, with no stored text, gives an empty list rather than null.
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
                    result = serialize(JArray.Parse(file));
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception, for instance stored text that is not a JSON array making
                // JArray.Parse throw, gives null rather than an empty list.
                return null;
            }
        }


        /// <summary>
        /// gets 1 type
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<garvilioType> get(int id)
        {
            try
            {
                var result = new garvilioType();
                var types = await get().ConfigureAwait(false);
                if (types != null)
                {
                    // If get() returned null, the fresh garvilioType created above (id 0, null
                    // titles) is returned. If no item matches the id, FirstOrDefault gives null.
                    result = types.FirstOrDefault(x => x.id == id);
                }
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<List<garvilioType>> get(Func<garvilioType,bool> predicate)
        {
            var returnList = new List<garvilioType>();
            try
            {
                var data = await get().ConfigureAwait(false);
                // When get() returns null, Where throws ArgumentNullException and the catch
                // returns the empty list. A predicate that throws ends the same way.
                returnList = data.Where(predicate).ToList();
                return returnList;
            }
            catch (Exception e)
            {
                return returnList;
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
                    await write(rawresult).ConfigureAwait(false);
                }
                // The as cast gives null for any T other than garvilioType, even when get()
                // succeeds.
                return await get().ConfigureAwait(false) as List<T>;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// serializes a list of objects
        /// </summary>
        /// <param name="garvilioTypeJlist"></param>
        /// <returns></returns>
        public static List<garvilioType> serialize(JArray garvilioTypeJlist)
        {
            if (garvilioTypeJlist != null)
            {
                var allddwTypes = new List<garvilioType>();
                foreach (var o in garvilioTypeJlist)
                {
                    try
                    {
                        // serialize(JToken) catches its own exceptions and returns null, so an
                        // element that fails to convert is added as a null entry rather than
                        // skipped.
                        allddwTypes.Add(serialize(o));
                    }
                    catch (Exception e)
                    {
                    }
                }
                return allddwTypes;
            }
            return null;
        }

        public static garvilioType serialize(JToken c)
        {
            try
            {
                garvilioType a = new garvilioType();
                // Missing fields get defaults: {"id":3,"titleEn":"Talk"} becomes id 3, titleEn
                // "Talk", titleNl "".
                a.id = c.Value<int?>("id") ?? 0; a.titleEn = c.Value<string>("titleEn") ?? ""; a.titleNl = c.Value<string>("titleNl") ?? "";
                return a;
            }
            catch (Exception e)
            {
                return null;
            }

        }
    }
}
