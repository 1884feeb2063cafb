/*
 * Plain data holder for a notification's date, name, description, read flag, Major, LocationId and
 * url, with no logic of its own.
 */
using System;


namespace WELMERIX
{
    public class notification
    {
        public notification()
        {
        }

        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool isRead { get; set; }
        public int Major { get; set; }
        public int LocationId { get; set; }

        public string url { get; set; }

    }
}
