/*
 * Plain data holder with id, name, message, major, locationId, date and url properties; nothing in
 * it sets or checks them.
 */
using System;

namespace WELMERIX
{
    public class smartSpace
    {
        public smartSpace()
        {
        }

        public int id { get; set; }
        public string name { get; set; }
        public string message { get; set; }
        public int major { get; set; }
        public int locationId { get; set; }
            
        public DateTime date { get; set; }

        public string url { get; set; }

    }
}
