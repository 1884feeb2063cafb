/*
 * Builds video objects from JSON, reading id, titleEn, titleNl, url and imageUrl from each
 * element. The array overload sends every element through the token overload and keeps the results
 * in order. A missing id becomes 0 and missing strings become empty. An element that throws while
 * being read comes back as null and is still appended. A null array gives back null rather than an
 * empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace WELMERIX
{
    public class videoService
    {
        public videoService()
        {
        }

        public static List<video> serialize(JArray videoJlist)
        {
            if (videoJlist != null)
            {
                List<video> videos = new List<video>();
                foreach (JToken videoJtoken in videoJlist)
                {
                    try
                    {
                        videos.Add(serialize(videoJtoken));
                    }
                    catch (Exception e) { }
                }
                return videos;
            }
            return null;
        }

        public static video serialize(JToken videoJtoken)
        {
            try
            {
                video video = new video
                {
                    id = videoJtoken.Value<int?>("id") ?? 0,
                    titleEn = videoJtoken.Value<String>("titleEn") ?? "",
                    titleNl = videoJtoken.Value<String>("titleNl") ?? "",
                    url = videoJtoken.Value<String>("url") ?? "",
                    imageUrl = videoJtoken.Value<String>("imageUrl") ?? ""
                };
                return video;
            }
            catch (Exception ex) { return null; }
        }
    }
}
