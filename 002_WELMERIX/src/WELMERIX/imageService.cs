/*
 * Converts a JSON array of image entries into image objects carrying id, titleEn, titleNl and url.
 * Each element goes through the token overload, where a missing id becomes 0 and missing strings
 * become empty. An element that fails to convert comes back as null and is still added. A null
 * array returns null rather than an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace WELMERIX
{
    public class imageService
    {
        public imageService()
        {
        }

        public static List<image> serialize(JArray imageJlist)
        {
            if (imageJlist != null)
            {
                List<image> images = new List<image>();
                foreach (JToken imageJtoken in imageJlist)
                {
                    try
                    {
                        images.Add(serialize(imageJtoken));
                    }
                    catch (Exception e) { }
                }
                return images;
            }
            return null;
        }

        public static image serialize(JToken imageJtoken)
        {
            try
            {
                image image = new image
                {
                    id = imageJtoken.Value<int?>("id") ?? 0,
                    titleEn = imageJtoken.Value<String>("titleEn") ?? "",
                    titleNl = imageJtoken.Value<String>("titleNl") ?? "",
                    url = imageJtoken.Value<String>("url") ?? ""
                };
                return image;
            }
            catch (Exception ex) { return null; }
        }
    }
}
