/*
 * Static properties share an event list and one single event across the app.
 */
using System.Collections.Generic;

namespace GARVILIO
{
    public static class Events
    {
        public static List<WELMERIX.ddwevent> eventsList { get; set; }
        public static WELMERIX.ddwevent eventDetails { get; set; }
    }
}
