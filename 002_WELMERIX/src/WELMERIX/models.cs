/*
 * Plain data classes for events and their lookup items. Each has an empty parameterless
 * constructor and public settable properties, with no logic of its own. The services create an
 * empty instance and assign properties from JSON, as garvilioTypeService.serialize does for
 * garvilioType and routeService.serialize does for ddwroute. Any property a serializer does not
 * set stays at its type's default. ddwevent is the aggregate: it holds lists of image, video,
 * date, theme, category, member and ddwroute, plus one location and one garvilioType, while
 * relatedEvents holds plain ints rather than ddwevent objects.
 */
using System;
using System.Collections.Generic;

namespace WELMERIX
{
    /// <summary>
    /// Holds a title in two variants, titleNl and titleEn, the same pair used by image, ddwroute,
    /// theme, garvilioType and video.
    /// </summary>
    public class category
    {
        public category()
        {

        }

        public int id { get; set; }
        public string titleNl { get; set; }
        public string titleEn { get; set; }
        public bool garvilioMusic { get; set; }
    }


    /// <summary>
    /// A single start/end pair. ddwevent keeps a list of these next to its own startDate and
    /// endDate, and nothing here checks that endTime comes after startTime.
    /// </summary>
    public class date
    {
        public date()
        {

        }

        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
    }


    public class ddwevent
    {
        public ddwevent()
        {

        }

        //base props
        public int id { get; set; }
        /// <summary>
        /// A single garvilioType object of the kind garvilioTypeService builds, where missing JSON
        /// fields become id 0 and empty titles.
        /// </summary>
        public garvilioType type { get; set; }
        public string title { get; set; }
        public List<image> images { get; set; }
        public List<video> videos { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public List<date> dates { get; set; }
        public location location { get; set; }
        public int[] relatedEvents { get; set; }
        public List<theme> themes { get; set; }
        public List<category> categories { get; set; }
        public List<member> members { get; set; }
        public string imageUrl { get; set; }
        public string organizationName { get; set; }
        public string organizationWebsite { get; set; }
        public string pressUrl { get; set; }
        public string websiteUrl { get; set; }
        public List<ddwroute> routes { get; set; }
        public DateTime publishedAt { get; set; }
        /// <summary>
        /// Stored on the event as well as on location, and nothing here keeps the two coordinate
        /// pairs in step.
        /// </summary>
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string introNl { get; set; }
        public string introEn { get; set; }
        public string aboutEventNl { get; set; }
        public string aboutEventEn { get; set; }

        //helpers
        public bool isRecommended { get; set; }
        public Int32 recommendedCount { get; set; } //if are part of the recommendations, get the count
    }

    public class image
    {
        public image()
        {

        }

        public int id { get; set; }
        public string titleNl { get; set; }
        public string titleEn { get; set; }
        public string url { get; set; }
    }

    public class location
    {
        public location()
        {

        }
        public int id { get; set; }
        public string title { get; set; }
        public string street { get; set; }
        public string postalCode { get; set; }
        public string city { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public bool garvilioMusic { get; set; }
        public string area { get; set; }
        public string imageUrl { get; set; }
    }

    public class ddwroute
    {
        public ddwroute()
        {

        }
        public int id { get; set; }
        public string titleNl { get; set; }
        public string titleEn { get; set; }
        public string imageUrl { get; set; }
    }

    public class theme
    {
        public theme()
        {

        }

        public int id { get; set; }
        public string titleNl { get; set; }
        public string titleEn { get; set; }
        public string imageUrl { get; set; }
    }

    public class garvilioType
    {
        public garvilioType()
        {

        }

        public int id { get; set; }
        public string titleNl { get; set; }
        public string titleEn { get; set; }
    }

    public class video
    {
        public video()
        {

        }

        public int id { get; set; }
        public string titleEn { get; set; }
        public string titleNl { get; set; }
        public string url { get; set; }
        public string imageUrl { get; set; }

    }
}
