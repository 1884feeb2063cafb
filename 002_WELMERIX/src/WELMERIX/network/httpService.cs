/*
 * Sends HTTP requests to one remote API through a single HttpClient created in the constructor and
 * returns response bodies as strings, or as a parsed JObject. Most methods build the address by
 * plain concatenation of baseUrl and an extension, so no slash is inserted between them. The
 * authenticated methods clear the client's default headers and re-add the stored ones before each
 * request, so default headers are shared state set by the last caller. Error handling varies: some
 * methods return null on any exception, others rethrow, and the appId overload of authGet has no
 * catch.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace WELMERIX
{
    public class httpService
    {
        /// <summary>
        /// Main networking service, we always want to use 1 client so we keep it open, best to be used, never to be closed
        /// </summary>
        private HttpClient client;

        /// <summary>
        /// Prefix for every request URL except in HttpPostData, which takes a full address.
        /// </summary>
        public string baseUrl;

        /// <summary>
        /// Name/value pairs copied into the default request headers by authGet, authPost and
        /// authDelete; post sends them as the form body instead.
        /// </summary>
        private Dictionary<string, string> headers;

        public httpService(string _url, Dictionary<string, string> _headers)
        {
            client = new HttpClient();

            baseUrl = _url;
            headers = _headers;
        }

        /// <summary>
        /// grabs data from remote with authorization
        /// also builds parameters if specified
        /// </summary>
        /// <param name="baseExtention"></param>
        /// <param name="httpParams"></param>
        /// <param name="appendStraight"></param>
        /// <returns></returns>
        public async Task<string> authGet(string baseExtention, Dictionary<string, string> httpParams = null, bool appendStraight = false)
        {
            try
            {
                client.DefaultRequestHeaders.Clear();


                foreach (var header in headers) client.DefaultRequestHeaders.Add(header.Key, header.Value);

                string result = baseUrl + baseExtention;

                if (httpParams != null && httpParams.Count > 0)
                {
                    if (!appendStraight)
                    {
                        result += "?";
                        foreach (var param in httpParams)
                        {
                            string paramRaw = param.Key + "=" + Uri.EscapeDataString(param.Value);
                            result += paramRaw;
                            result += "&";
                        }
                        // Drops the trailing ampersand left by the loop: {q: "a b", n: "2"} gives
                        // extension + "?q=a%20b&n=2". Only values are escaped, not keys.
                        result = result.Substring(0, result.Length - 1);
                    }
                    else
                    {
                        // Values become path segments in the dictionary's enumeration order and
                        // keys are ignored: {id: "5"} gives extension + "/5", with no escaping.
                        foreach (var param in httpParams)
                        {
                            result += "/";
                            result += param.Value;
                        }
                    }
                }

                HttpResponseMessage response = await client.GetAsync(result).ConfigureAwait(false);
                // Only a success status yields a body; any other status gives null, the same as an
                // exception.
                if (response.IsSuccessStatusCode)
                {
                    var reader = new StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
                    return (reader.ReadToEnd());
                }
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<string> post(string baseExtention)
        {
            try
            {
                string responseBody = string.Empty;
                // The form body is built from the stored header dictionary, and the default
                // headers stay as the previous call left them.
                FormUrlEncodedContent content = new FormUrlEncodedContent(headers);
                using (HttpResponseMessage response = await client.PostAsync(baseUrl + baseExtention, content).ConfigureAwait(false))
                using (HttpContent responseContent = response.Content)
                {
                    responseBody = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                }

                return responseBody;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// authenticated post
        /// </summary>
        public async Task<string> authPost(string baseExtention, Dictionary<string, string> data)
        {
            try
            {
                string responseBody = string.Empty;
                client.DefaultRequestHeaders.Clear();

                foreach (var header in headers) client.DefaultRequestHeaders.Add(header.Key, header.Value);


                FormUrlEncodedContent content = new FormUrlEncodedContent(data);
                // The body is returned whatever the status code; exceptions reach the caller
                // through the rethrow.
                using (HttpResponseMessage response = await client.PostAsync(baseUrl + baseExtention, content).ConfigureAwait(false))
                using (HttpContent responseContent = response.Content)
                {
                    responseBody = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                }

                return responseBody;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public async Task<string> authDelete(string baseExtention, Dictionary<string, string> data)
        {
            try
            {
                string responseBody = string.Empty;
                client.DefaultRequestHeaders.Clear();
                foreach (var header in headers) client.DefaultRequestHeaders.Add(header.Key, header.Value);

                // data must contain both keys read here; otherwise the indexer throws
                // KeyNotFoundException, which is rethrown. Values are inserted without escaping.
                var url = baseUrl + baseExtention + "?facebookId=" + data["facebookId"] + "&eventId=" + data["eventId"];

                using (HttpResponseMessage response = await client.DeleteAsync(url).ConfigureAwait(false))
                using (HttpContent responseContent = response.Content)
                {
                    responseBody = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                }

                return responseBody;
            }
            catch (Exception e)
            {
                throw;
            }
        }


        public async Task<string> authGet(string baseExtention, int appId, string authName, string authKey)
        {
            // baseExtention is a format string: "apps/{0}" with appId 7 becomes "apps/7".
            var extention = string.Format(baseExtention, appId);
            // Sets only the Authorization header without clearing the others; it stays on the
            // client until the next method that clears the default headers.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(authName, authKey);
            var response = await client.GetAsync(baseUrl + extention).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                var reader = new StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
                return (reader.ReadToEnd());
            }
            return null;
        }

        public async Task<JObject> HttpPostData(KeyValuePair<string, string>[] values, string url)
        {
            try
            {
                string responseBody = string.Empty;
                FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                // url is used exactly as given and is not prefixed with baseUrl.
                using (HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(false))
                using (HttpContent responseContent = response.Content)
                {
                    responseBody = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                }

                // Parse throws for a body that isn't a JSON object, and the catch then returns
                // null.
                var result = JObject.Parse(responseBody);

                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
