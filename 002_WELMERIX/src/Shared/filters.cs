/*
 * A plain data holder pairing a title and key with string-to-string values.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace WELMERIX
{
    public class filter
    {
        public string title { get; set; }
        public string key { get; set; }
        /// <summary>
        /// Starts null; nothing here creates it.
        /// </summary>
        public Dictionary<string, string> values { get; set; }
    }
}
