/*
 * Reads events through http.authGet and turns the JSON into ddwevent objects, with nested lists
 * built by the other serialize services. The plain list read keeps a raw copy of the downloaded
 * JSON through the inherited fetch and write, and refresh replaces that copy. The id, parameter
 * and recommended reads download every time. Each of the five fetching methods catches every
 * exception and returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WELMERIX.storage;
using System.Globalization;

using System.Text.RegularExpressions;


namespace WELMERIX
{
    public class garvilioEventService : localStorageService, IRepository<ddwevent>
    {
        private readonly httpService http;
        /// <summary>
        /// Relative path handed to authGet for the event list; the single-event read builds its own
        /// "events/" + id path instead.
        /// </summary>
        private const string baseExtention = "events";
        /// <summary>
        /// Static, so it is shared by all instances and by the static serialize(JArray), which
        /// calls it outside any try; a constructor must have run first, and each new instance
        /// replaces it.
        /// </summary>
        private static recommendationService recService;

        public garvilioEventService(httpService _http)
            : base("garvilio2016", "events.txt")
        {
            http = _http;
            recService = new recommendationService();
        }

        /// <summary>
        /// Parses the stored copy when fetch returns one; otherwise it downloads, stores and
        /// parses, and a null download gives an empty list.
        /// </summary>
        public async Task<List<ddwevent>> get()
        {
            try
            {
                String file = await fetch().ConfigureAwait(false);
                List<ddwevent> garvilioEvents = new List<ddwevent>();
                if (file == null)
                {
                    String garvilioEventJstr = await http.authGet(baseExtention).ConfigureAwait(false);
                    if (garvilioEventJstr != null)
                    {
                        // The raw response is written before parsing, so the next get reads this
                        // copy instead of downloading.
                        await write(garvilioEventJstr).ConfigureAwait(false);
                        JArray garvilioEventJlist = JArray.Parse(garvilioEventJstr);
                        if (garvilioEventJlist != null)
                        {
                            garvilioEvents = await serialize(garvilioEventJlist).ConfigureAwait(false);
                        }
                    }
                }
                else
                {
                    JArray garvilioEventJlist = JArray.Parse(file);
                    garvilioEvents = await serialize(garvilioEventJlist).ConfigureAwait(false);
                }
                return garvilioEvents;
            }
            catch (Exception e)
            {
                // Malformed stored or downloaded JSON ends here too, so callers get null rather
                // than an empty list.
                return null;
            }
        }

        /// <summary>
        /// Overwrites the stored copy with a fresh download, then lets get parse it; if the
        /// download returns null, the old copy is kept and returned. The as-cast gives null for any
        /// T other than ddwevent.
        /// </summary>
        public override async Task<List<T>> refresh<T>()
        {
            try
            {
                String garvilioEventJstr = await http.authGet(baseExtention).ConfigureAwait(false);
                if (garvilioEventJstr != null)
                {
                    await write(garvilioEventJstr).ConfigureAwait(false);
                }
                return await get().ConfigureAwait(false) as List<T>;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads one event straight from the server, then sets isRecommended from the
        /// recommendation service for that id. A null response returns a blank ddwevent, not null;
        /// only an exception gives null.
        /// </summary>
        public async Task<ddwevent> get(int id)
        {
            try
            {
                ddwevent garvilioEvent = new ddwevent();
                String eventJstr = await http.authGet("events/" + id).ConfigureAwait(false);
                if (eventJstr != null)
                {
                    JToken eventJlist = JToken.Parse(eventJstr);
                    if (eventJlist != null)
                    {
                        garvilioEvent = serialize(eventJlist);
                        garvilioEvent.isRecommended = await recService.get(id).ConfigureAwait(false);
                        // call this function to update the you has been here list
                        await recService.getYou().ConfigureAwait(false);
                    }
                }
                return garvilioEvent;
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// Passes the query parameters to authGet and parses the reply without storing it; a null
        /// reply gives an empty list.
        /// </summary>
        public async Task<List<ddwevent>> get(Dictionary<string, string> param)
        {
            try
            {
                List<ddwevent> garvilioEvents = new List<ddwevent>();

                String garvilioEventJstr = await http.authGet(baseExtention, param).ConfigureAwait(false);

                if (garvilioEventJstr != null)
                {
                    JArray garvilioEventJlist = JArray.Parse(garvilioEventJstr);
                    if (garvilioEventJlist != null)
                    {
                        garvilioEvents = await serialize(garvilioEventJlist).ConfigureAwait(false);
                    }
                }

                return garvilioEvents;
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// Downloads the full event list on each call, with no parameters and no filtering here,
        /// and neither reads nor writes the stored copy.
        /// </summary>
        public async Task<List<ddwevent>> getAllRecommendedEvents()
        {

            try
            {
                List<ddwevent> garvilioEvents = new List<ddwevent>();

                String garvilioEventJstr = await http.authGet(baseExtention).ConfigureAwait(false);
                if (garvilioEventJstr != null)
                {
                    JArray garvilioEventJlist = JArray.Parse(garvilioEventJstr);
                    if (garvilioEventJlist != null)
                    {
                        garvilioEvents = await serialize(garvilioEventJlist).ConfigureAwait(false);
                    }
                }
                return garvilioEvents;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Awaits recService.get once before converting, using no result from it; each element
        /// becomes one entry, in order, and a null array returns null.
        /// </summary>
        public static async Task<List<ddwevent>> serialize(JArray ddweventJlist)
        {
            if (ddweventJlist != null)
            {
                List<ddwevent> ddwevents = new List<ddwevent>();
                await recService.get().ConfigureAwait(false);
                foreach (JToken ddweventJtoken in ddweventJlist)
                {
                    try
                    {
                        ddwevent ddwevent = serialize(ddweventJtoken);
                        ddwevents.Add(ddwevent);
                    }
                    catch (Exception e)
                    {
                    }
                }
                return ddwevents;
            }
            return null;
        }

        /// <summary>
        /// Lowercases the text, swaps the listed zone abbreviations for numeric offsets, then lets
        /// the case-insensitive regex pick out the date-time and optional offset. No match returns
        /// DateTime.MinValue; a matched but impossible value makes ParseExact throw.
        /// </summary>
        public static DateTime ParseRfc2822Date(string date)
        {
            date = date.ToLowerInvariant();
            date = date.Replace("bst", "+0100");
            date = date.Replace("gmt", "-0000");
            date = date.Replace("edt", "-0400");
            date = date.Replace("est", "-0500");
            date = date.Replace("cdt", "-0500");
            date = date.Replace("cst", "-0600");
            date = date.Replace("mdt", "-0600");
            date = date.Replace("mst", "-0700");
            date = date.Replace("pdt", "-0700");
            date = date.Replace("pst", "-0800");
            DateTime result = DateTime.MinValue;

            Regex regex = new Regex(@"(?:(?:Mon|Tue|Wed|Thu|Fri|Sat|Sun), )?(?<DateTime>\d{1,2} (?:Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec) \d{4} \d{2}\:\d{2}(?:\:\d{2})?)(?: (?<TimeZone>[\+-]\d{4}))?", RegexOptions.IgnoreCase);
            Match match = regex.Match(date);
            if (match.Success)
            {
                // TrimStart turns a day such as "05" into "5" before ParseExact tries the four
                // formats with the invariant culture.
                result = DateTime.ParseExact(match.Groups["DateTime"].Value.TrimStart('0'), new string[] { "d MMM yyyy HH:mm", "d MMM yyyy HH:mm:ss", "d MMM yyyy hh:mm", "d MMM yyyy hh:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                var zone = match.Groups["TimeZone"].Value;
                if (zone.Length == 5)
                {
                    // Example: "+0530" gives hours Parse("+05") = 5 and minutes Parse("+30") = 30,
                    // while "-0530" gives -5 and -30. Reusing the sign keeps both parts of the
                    // offset in the same direction.
                    int hours = Int32.Parse(zone.Substring(0, 3));
                    int minutes = Int32.Parse(zone.Substring(0, 1) + zone.Substring(3));
                    TimeSpan offset = new TimeSpan(hours, minutes, 0);
                    // With an offset, the wall time becomes UTC through DateTimeOffset; without
                    // one, the parsed value is returned unchanged.
                    result = new DateTimeOffset(result, offset).UtcDateTime;
                }
            }
            return result;
        }

        /// <summary>
        /// Absent strings become "", absent numbers 0 and absent dates the current time;
        /// recommendedCount is read from the visitorCount key.
        /// </summary>
        public static ddwevent serialize(JToken ddweventJtoken)
        {
            ddwevent garvilioEvent = new ddwevent();

            try
            {
                
                garvilioEvent = new ddwevent
                {
                    id = ddweventJtoken.Value<int?>("id") ?? 0,
                    startDate = ddweventJtoken.Value<DateTime?>("startDate") ?? DateTime.Now,
                    endDate = ddweventJtoken.Value<DateTime?>("endDate") ?? DateTime.Now,
                    title = ddweventJtoken.Value<String>("title") ?? "",
                    imageUrl = ddweventJtoken.Value<String>("imageUrl") ?? "",
                    themes = themeService.serialize(ddweventJtoken.Value<JArray>("themes")),
                    images = imageService.serialize(ddweventJtoken.Value<JArray>("images")),
                    videos = videoService.serialize(ddweventJtoken.Value<JArray>("videos")),
                    type = garvilioTypeService.serialize(ddweventJtoken.Value<JToken>("type")),
                    location = locationService.serialize(ddweventJtoken.Value<JToken>("location")),
                    categories = categoryService.serialize(ddweventJtoken.Value<JArray>("categories")),
                    members = memberService.serialize(ddweventJtoken.Value<JArray>("members")),
                    organizationName = ddweventJtoken.Value<String>("organizationName") ?? "",
                    organizationWebsite = ddweventJtoken.Value<String>("organizationWebsite") ?? "",
                    pressUrl = ddweventJtoken.Value<String>("pressUrl") ?? "",
                    websiteUrl = ddweventJtoken.Value<String>("websiteUrl") ?? "",
                    publishedAt = ddweventJtoken.Value<DateTime?>("publishedAt") ?? DateTime.Now,
                    dates = dateService.serialize(ddweventJtoken.Value<JArray>("dates")),
                    routes = routeService.serialize(ddweventJtoken.Value<JArray>("routes")),
                    introEn = ddweventJtoken.Value<String>("introEn") ?? "",
                    introNl = ddweventJtoken.Value<String>("introNl") ?? "",
					latitude = ddweventJtoken.Value<double?>("latitude") ?? 0,
					longitude = ddweventJtoken.Value<double?>("longitude") ?? 0,
                    aboutEventEn = ddweventJtoken.Value<String>("aboutEventEn") ?? "",
                    aboutEventNl = ddweventJtoken.Value<String>("aboutEventNl") ?? "",
                    recommendedCount = ddweventJtoken.Value<int?>("visitorCount") ?? 0
                };

                // A missing dates array leaves dates null, so Count throws and the catch returns
                // the event with startDate and endDate taken from their own keys.
                if (garvilioEvent.dates.Count > 0)
                {
                    date firstdate = garvilioEvent.dates[0];
                    date enddate;
                    date lastdate = garvilioEvent.dates[garvilioEvent.dates.Count - 1];
                    enddate = garvilioEvent.dates[0];
                    // Looks for the first entry whose start falls on today's date; if none does,
                    // enddate stays the first entry.
                    foreach (date dateobject in garvilioEvent.dates)
                    {
                        DateTime now = DateTime.Now;
                        // A null entry in dates throws here and ends in the catch; the ToString
                        // and Parse round trip drops fractional seconds.
                        DateTime dt = DateTime.Parse(dateobject.startTime.ToString());
                        if (now.Date == dt.Date)
                        {
                            enddate = dateobject;
                            break;
                        }
                    }

                    DateTime starttimeDateTime = DateTime.Parse(firstdate.startTime.ToString());
                    DateTime endtimeDateTime = DateTime.Parse(enddate.endTime.ToString());
                    DateTime endtimeLastDateTime = DateTime.Parse(lastdate.endTime.ToString());

                    garvilioEvent.startDate = starttimeDateTime;
                    // Example: entries day 1 10:00-17:00, day 2 10:00-22:00 and day 3 10:00-18:00,
                    // with today being day 2. startDate is day 1 at 10:00, and endDate is day 3 at
                    // 22:00, which is the last date with today's entry's closing time. With no
                    // entry today, endDate is day 3 at 17:00.
                    garvilioEvent.endDate = new DateTime(endtimeLastDateTime.Year, endtimeLastDateTime.Month, endtimeLastDateTime.Day, endtimeDateTime.Hour, endtimeDateTime.Minute, endtimeDateTime.Second);
                }

                return garvilioEvent;
            }
            catch (Exception)
            {
                // If the initializer threw, this is still the blank instance from the top; if a
                // later step threw, it is the filled event without recomputed dates.
                return garvilioEvent;
            }
        }
    }
}
