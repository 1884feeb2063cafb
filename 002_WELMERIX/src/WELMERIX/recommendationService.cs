/*
 * Keeps the set of event ids the user has marked as a comma-separated list in a local file,
 * reached through the fetch and write methods of localStorageService. add and remove first call
 * the remote visitor API with the Facebook id and event id, and only then update the file.
 * get(int) and getYou read only the file, while get() asks the server for recommendation counts.
 * Every method catches all exceptions and returns false, null or a partly filled dictionary
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELMERIX.storage;
using Newtonsoft.Json.Linq;

namespace WELMERIX
{
    public class recommendationService : localStorageService
    {
        private httpService http;

        /// <summary>
        /// These base constructor arguments choose where the local file lives, and fetch and write
        /// read and replace its whole content.
        /// </summary>
        public recommendationService()
            : base("garvilio2016", "recommendations.txt")
        {
            http = new httpService("http://api.festival.example/visitor/", new Dictionary<string, string>() { 
                { "x-api-key", "YOUR_API_KEY" } 
            });
        }

        public async Task<bool> add(string facebookId, int eventId)
        {
            try
            {
                // The remote call comes first, so if it throws, the file is left unchanged and add
                // returns false.
                await http.authPost(
                    "events",
                    new Dictionary<string, string>() { { "facebookId", facebookId }, { "eventId", eventId.ToString() } }
                ).ConfigureAwait(false);

                var file = await fetch().ConfigureAwait(false);
                // A missing or empty file is replaced by the single id, for example eventId 7
                // gives "7".
                if (file == null || file == "")
                    await write(String.Join(",", new int[] { eventId })).ConfigureAwait(false);
                else
                {
                    // For example "3,7" parses to [3, 7]. Any token that is not an integer throws,
                    // and add returns false even though the remote post already succeeded.
                    var ids = file.Split(',').Select(int.Parse).ToList();
                    // An id already present is not written again, so each id is stored once.
                    if (!ids.Contains(eventId))
                    {
                        ids.Add(eventId);
                        await write(String.Join(",", ids)).ConfigureAwait(false);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> remove(string facebookId, int eventId)
        {
            try
            {
                await http.authDelete(
                    "events",
                    new Dictionary<string, string>() { { "facebookId", facebookId }, { "eventId", eventId.ToString() } }
                ).ConfigureAwait(false);

                var file = await fetch().ConfigureAwait(false);
                if (file != null && file != "")
                {
                    var ids = file.Split(',').Select(int.Parse).ToList();
                    if (ids.Contains(eventId))
                    {
                        ids.Remove(eventId);
                        // When the last id is removed the file is written as an empty string.
                        // Reading that later makes int.Parse throw on the single empty token, so
                        // get(int) returns false and getYou returns null.
                        if (ids.Count > 0)
                            await write(String.Join(",", ids)).ConfigureAwait(false);
                        else
                            await write(String.Join(",", new string[] { "" })).ConfigureAwait(false);
                       
                    }
                }
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> get(int eventId)
        {
            try
            {
                var f = await fetch().ConfigureAwait(false);
                // For example, the file "3,7" with eventId 7 gives true. An empty or malformed
                // file reaches the catch and gives false.
                if (f != null && f.Split(',').Select(int.Parse).ToList().Contains(eventId))
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<int[]> getYou()
        {
            try
            {
                var f = await fetch().ConfigureAwait(false);
                if (f != null)
                    return f.Split(',').Select(int.Parse).ToArray();

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public async Task<Dictionary<int, int>> get()
        {
            var data = new Dictionary<int, int>();
            try
            {
                var http_data = await http.authGet(
                    "getrecommendation"
                ).ConfigureAwait(false);

                var items = JToken.Parse(http_data);
                // Walks two levels into the parsed JSON and maps each inner token's eventId to its
                // recomendCount, using 0 when either is missing. A repeated eventId makes
                // Dictionary.Add throw, so the method returns the entries gathered up to that
                // point.
                foreach (var i in items)
                    foreach (var j in i)
                        data.Add(j.Value<int?>("eventId") ?? 0, j.Value<int?>("recomendCount") ?? 0);

                return data;
            }
            catch (Exception)
            {
                return data;
            }
        }

        public override async Task<List<T>> refresh<T>()
        {
            // Yields null for every T.
            return null;
        }
    }
}
