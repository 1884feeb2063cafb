/*
 * Fetches campaign push entries from a remote REST service and turns each into a smartSpace.
 * AuthorizationService owns the shared HTTP client and gets an OAuth bearer token by posting
 * client credentials. GetCampaignsPushService inherits both: it gets a token first, lists the push
 * entries, then makes one more request per entry for its coupon details. Failures are caught and
 * reported through return values instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace WELMERIX.services.onyx_service
{
    public class AuthorizationService
    {
        public httpService http;
        private string baseUrl = "https://connect.onyxbeacon.com";

        public AuthorizationService()
        {
            Dictionary<string, string> default_header = new Dictionary<string, string>();
            // The default-header map is empty, so requests carry no authorization unless the token
            // is passed with each call, as the subclass does.
            http = new httpService(baseUrl, default_header);
        }

        public async Task<string> getToken()
        {
            try
            {
                // Yields the reply's access_token, an empty string if that field is absent, or
                // null if the request or parsing throws, so callers can receive either.
                return (await http.HttpPostData(
                    new KeyValuePair<string, string>[]{
                        new KeyValuePair<string, string>("client_id", "YOUR_CLIENT_ID"),
                        new KeyValuePair<string, string>("client_secret", "YOUR_CLIENT_SECRET"),
                        new KeyValuePair<string, string>("scope", "crud")
                    },
                    baseUrl + "/oauth/client"
                ).ConfigureAwait(false)).Value<string>("access_token") ?? string.Empty;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class GetCampaignsPushService : AuthorizationService
    {
        private string baseUrl = "https://connect.onyxbeacon.com/api/v2.5/campaigns/10881/push";
        private int appId = 10881;

        public GetCampaignsPushService() : base()
        {
        }

        /// <summary>
        /// If any request or parse throws, the coupons collected so far are returned, which is an
        /// empty list when the token or listing step fails.
        /// </summary>
        public async Task<List<smartSpace>> GetAllCampaigns()
        {
            var smartSpaces = new List<smartSpace>();
            try
            {
                string token = await getToken().ConfigureAwait(false);

                JArray resonse = (JObject.Parse(await http.authGet("/api/v2.5/campaigns/{0}/push", appId, "Bearer", token).ConfigureAwait(false))["campaign-push"] as JArray);
                foreach (var item in resonse)
                {
                    var id = item["content"]["id"];
                    var httpResonse = JObject.Parse(await http.authGet("/api/v2.5/coupons/" + id, appId, "Bearer", token).ConfigureAwait(false))["coupon"];
                    // The date comes from the push entry's start_at, while id, name and message
                    // come from the coupon reply.
                    smartSpaces.Add(new smartSpace()
                   {
                       id = int.Parse(httpResonse["id"].ToString()),
                       name = httpResonse["name"].ToString(),
                       message = httpResonse["message"].ToString(),
                       date = DateTime.Parse(item["start_at"].ToString()),
                   });
                }
                return smartSpaces;
            }
            catch (Exception)
            {
                return smartSpaces;
            }
        }
    }
}
