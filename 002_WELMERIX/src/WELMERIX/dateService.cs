/*
 * Converts JSON date entries into date objects with a start and end time. The array overload feeds
 * each element to the token overload, where a missing startTime or endTime becomes the current
 * clock time. An element that fails to convert comes back as null and is still added to the list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace WELMERIX
{
    public class dateService
    {
        public dateService()
        {
        }

        public static List<date> serialize(JArray dateJlist)
        {
            if (dateJlist != null)
            {
                List<date> dates = new List<date>();
                foreach (JToken dateJtoken in dateJlist)
                {
                    try
                    {
                        dates.Add(serialize(dateJtoken));
                    }
                    catch (Exception e) { }
                }
                return dates;
            }
            // A null array returns null, not an empty list.
            return null;
        }

        public static date serialize(JToken dateJtoken)
        {
            try
            {
                date date = new date
                {
                    startTime = dateJtoken.Value<DateTime?>("startTime") ?? DateTime.Now,
                    endTime = dateJtoken.Value<DateTime?>("endTime") ?? DateTime.Now
                };
                return date;
            }
            catch (Exception ex) { return null; }
        }
    }
}
