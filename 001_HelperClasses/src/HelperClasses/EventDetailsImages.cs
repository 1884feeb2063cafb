/*
 * Static properties share one image list and one image string app-wide.
 */
using System.Collections.Generic;

namespace GARVILIO
{
    public static class EventDetailsImages
    {
        public static List<WELMERIX.image> Images { get; set; }
        public static string Image { get; set; }
    }
}
