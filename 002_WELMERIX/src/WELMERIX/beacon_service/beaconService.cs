/*
 * Fetches an access token from the beacon API by posting to the token endpoint through the
 * httpService it is given, then reading the "access_token" field of the JSON reply.
 */
using WELMERIX.services.beacon_service;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace WELMERIX.beacon_service
{
    public class beaconService
    {
        public httpService http;

        private string baseExtention_token = "api/token";

        private string baseExtention_smartSpace = "api/v1/applications/{0}/smartspaces?includeContent=true";

        public beaconService(httpService _http)
        {
            http = _http;
        }

        public async Task<string> getToken()
        {
            try
            {
               // A reply without access_token gives an empty string, but any exception from the
               // request or from JSON parsing gives null, so callers can get either.
               return (JObject.Parse(await http.post(baseExtention_token).ConfigureAwait(false)).Value<string>("access_token") ?? string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
