/*
 * Reports a sighted beacon (uuid, major, minor) and the device id to a proximity endpoint by
 * sending them as a GET query string. It returns true only when the response body is exactly "1",
 * and false on any other body or any exception.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELMERIX.services.beacon_service
{
    public class proximityService
    {
        public httpService http;
        private string baseUrl = "http://proximity.example/onyx/bpost.php";

        public proximityService()
        {
        }

        public async Task<bool> postProximityUpdate(string deviceId, string uuid, int major, int minor)
        {
            try
            {
                // The query is built by plain concatenation, and intdate is DateTime.Now in its
                // default culture-dependent string form.
                string url = "os=android&uuid=" + uuid + "&major=" + major + "&minor=" + minor + "&deviceid=" + deviceId + "&intdate=" + DateTime.Now;

                // The "?" is added to the field itself, so later calls find it already there and
                // do not add another.
                if (!baseUrl.EndsWith("?"))
                    baseUrl += "?";

                Dictionary<string, string> default_header = new Dictionary<string, string>();
                // A new httpService with no default headers is built on every call and stored in
                // the public http field.
                http = new httpService(baseUrl, default_header);

                var response = await http.authGet(url).ConfigureAwait(false);
                if (response == "1")
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
