/*
 * Serves smart spaces from the beacon API as an IRepository<smartSpace>. The constructor creates
 * one httpService carrying the OAuth client-credential values and shares it with a beaconService.
 * Each get() call first asks beaconService for a fresh token, then makes a bearer GET for the
 * application's smart spaces and maps each JSON entry to a smartSpace. get(major) runs the full
 * get() and selects the first entry with that major.
 */
using WELMERIX.beacon_service;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELMERIX.beacon_service
{
    public class smartSpaceService : IRepository<smartSpace>
    {
        private httpService beaconHttp;

        private beaconService beacon_service;

        private int applicationId = 0;

        /// <summary>
        /// authGet receives applicationId alongside this template, which has a {0} slot for it.
        /// </summary>
        private string baseExtention_smartSpace = "api/v1/applications/{0}/smartspaces?includeContent=true";

        public smartSpaceService(string _OAuthClientId, string BeaconBaseUrl, int _applicationId)
        {
            // These values are the httpService's second constructor argument, and the same
            // instance sends beaconService's token post.
            Dictionary<string, string> beacon_header = new Dictionary<string, string>() { 
                { "grant_type", "client_credentials" }, 
                { "client_id", _OAuthClientId } 
            };
            beaconHttp = new httpService(BeaconBaseUrl, beacon_header);

            beacon_service = new beaconService(beaconHttp);

            applicationId = _applicationId;
        }

        public async Task<List<smartSpace>> get()
        {
            try
            {
                List<smartSpace> smartSpaces = new List<smartSpace>();

                // The token is used as returned, even when it is null or empty.
                string token = await beacon_service.getToken().ConfigureAwait(false);
                JArray smartSpaces_collection = JArray.Parse(await beaconHttp.authGet(baseExtention_smartSpace, applicationId, "bearer", token).ConfigureAwait(false));
                if (smartSpaces_collection != null)
                {
                    foreach (JToken smartSpace in smartSpaces_collection)
                    {
                        try
                        {
                            // The first textContents entry's value becomes locationId (-1 if
                            // absent) and the second entry's value becomes url ("" if absent). For
                            // example, a single entry sets locationId and leaves url as "".
                            var content = smartSpace.Value<JArray>("textContents");
                            smartSpaces.Add(new smartSpace()
                            {
                                id = smartSpace.Value<int?>("id") ?? 0,
                                major = smartSpace.Value<int?>("major") ?? 0,
                                message = smartSpace.Value<string>("description") ?? "",
                                name = smartSpace.Value<string>("name") ?? "",
                                url = (content != null && content.Count > 1) ? content[1].Value<string>("value") ?? "" : "",
                                locationId = (content != null && content.Count > 0) ? content[0].Value<int?>("value") ?? -1 : -1
                            });
                        }
                        catch (Exception) { }
                    }
                }

                return smartSpaces;
            }
            catch (Exception)
            {
                // A failure of the token step, the request or the array parse returns null rather
                // than an empty list.
                return null;
            }
        }

        public async Task<smartSpace> get(int major)
        {
            try
            {
                smartSpace smartSpace = new smartSpace();

                // If the list is null, the default smartSpace created above is returned. If the
                // list is non-null but has no entry with this major, FirstOrDefault gives null.
                var garvilio_smartSpaces = await get().ConfigureAwait(false);
                if (garvilio_smartSpaces != null)
                {
                    smartSpace = garvilio_smartSpaces.FirstOrDefault(x => x.major == major);
                }

                return smartSpace;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
