/*
 * Shared base for the service clients: it builds request URLs, sends JSON requests through one
 * container-provided HttpClient, and turns bad responses and transport failures into
 * NetworkException. A subclass builds a relative URL with BuildUrl and sends it through GetAsync
 * or PostAsync. Both go through SendAsync, which prefixes BaseAddress and adds headers. The
 * subclass then passes the response to HandleResponse, which checks the status and deserializes
 * the body. The HttpClient must be registered before any subclass is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using XFramework.Core.IO.Http;
using Newtonsoft.Json;
using System.Globalization;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class BaseClient
    {
        /// <summary>
        /// Sent as-is as the Authorization header on every request that asks for authentication; it
        /// is not built per user.
        /// </summary>
        private const string BaseAuthHeaderValue = "Basic <BASE64_CREDENTIALS>";

        /// <summary>
        /// Resolved in the constructor; Bootstrapper registers it as a singleton with a 20-second
        /// timeout, so all clients share one HttpClient.
        /// </summary>
        protected HttpClient Client;

        /// <summary>
        /// The ZALVOTO_SERVICE_URL environment setting points the app at another service address.
        /// </summary>
        public static string BaseAddress => Environment.GetEnvironmentVariable("ZALVOTO_SERVICE_URL") ?? "https://www.rimstore.example/";

        protected BaseClient()
        {
            Client = Injector.Resolve<HttpClient>();
        }

        /// <summary>
        /// The status is checked through the non-generic overload first, so the body is
        /// deserialized into T only after a 200 OK; any other status throws before it is read.
        /// </summary>
        protected virtual async Task<T> HandleResponse<T, TBadRequest>(HttpResponseMessage httpResponse)
        {
            await HandleResponse<TBadRequest>(httpResponse);
            return JsonConvert.DeserializeObject<T>(await httpResponse.Content.ReadAsStringAsync());
        }

        protected virtual async Task HandleResponse<TBadRequest>(HttpResponseMessage httpResponse)
        {
            HttpStatusCode responseCode = httpResponse.StatusCode;

            // A 400 carries a body from the service, which is deserialized into TBadRequest and
            // attached to the exception. Every other status except exactly 200 throws a plain
            // NetworkException with only the code, so 201 or 204 also count as failures.
            if (responseCode == HttpStatusCode.BadRequest)
            {
                string json = await httpResponse.Content.ReadAsStringAsync();
                throw new NetworkException<TBadRequest>(responseCode, JsonConvert.DeserializeObject<TBadRequest>(json));
            }
            else if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new NetworkException(responseCode);
            }
        }

        protected virtual async Task<HttpResponseMessage> PostAsync<T>(string relativeUri, T jsonData, bool requireAuthentication)
            where T : class
        {
            return await SendAsync(HttpMethod.Post, relativeUri, jsonData, requireAuthentication);
        }

        protected virtual async Task<HttpResponseMessage> GetAsync<T>(string relativeUri, T jsonData, bool requireAuthentication)
            where T : class
        {
            return await SendAsync(HttpMethod.Get, relativeUri, jsonData, requireAuthentication);
        }

        protected virtual Task<HttpResponseMessage> GetAsync<T>(string relativeUri)
            where T : class
        {
            return GetAsync<T>(relativeUri, null, true);
        }

        private async Task<HttpResponseMessage> SendAsync<T>(HttpMethod httpMethod, string relativeUri, T jsonData, bool requireAuthentication)
            where T : class
        {
            try
            {
                // Plain string concatenation: the relative paths used by the clients have no
                // leading slash and rely on BaseAddress ending in one. The environment variable is
                // read again for every request.
                HttpRequestMessage message = new HttpRequestMessage(httpMethod, BaseAddress + relativeUri);
                // A null payload leaves the request without content; every GET in these clients is
                // sent this way.
                if (jsonData != null)
                {
                    message.Content = new JsonContent<T>(jsonData);
                }

                if (requireAuthentication)
                {
                    message.Headers.TryAddWithoutValidation("Authorization", BaseAuthHeaderValue);
                }

                // Tells the service the current culture at send time, e.g. "it-IT".
                message.Headers.TryAddWithoutValidation("Accept-Language", CultureInfo.CurrentCulture.Name);

                return await Client.SendAsync(message);

            }
            catch (WebException ex)
            {
                // Both catch branches wrap transport failures in a NetworkException with
                // WebException set, so callers can tell them apart from status-code failures
                // through IsWebException.
                throw new NetworkException(ex);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // HttpClient reports no connection and timeouts with these, not WebException.
                throw new NetworkException(new WebException(ex.Message, ex));
            }
        }
        /// <summary>
        /// Placeholders are substituted first, then the query string is appended; null or empty
        /// dictionaries leave the URL unchanged, so no bare "?" is added.
        /// </summary>
        protected virtual string BuildUrl(string url, Dictionary<string, string> queryParams = null, Dictionary<string, string> urlParams = null)
        {
            if ((urlParams != null) && urlParams.Any())
            {
                url = BuildUrlParams(url, urlParams);
            }

            if ((queryParams != null) && queryParams.Any())
            {
                url += BuildQueryParams(queryParams);
            }

            return url;
        }

        protected virtual string BuildUrlParams(string url, Dictionary<string, string> parameters)
        {
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    // The doubled braces produce a literal placeholder, e.g. key "id" becomes
                    // "{id}", so "cars/{id}" with id=5 becomes "cars/5"; every occurrence is
                    // replaced.
                    url = url.Replace(string.Format("{{{0}}}", pair.Key), pair.Value);
                }
            }

            return url;
        }

        protected virtual string BuildQueryParams(Dictionary<string, string> parameters)
        {
            string url = "?";
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    url += string.Format("{0}={1}&", WebUtility.UrlEncode(pair.Key), WebUtility.UrlEncode(pair.Value));
                }
            }

            // Each pair is URL-encoded and followed by '&', and the trim removes the last one,
            // e.g. pageSize=40 and search="red car" give "?pageSize=40&search=red+car".
            return url.Trim(new[] { '&', });
        }
    }
}
