/*
 * Downloads JSON over HTTP and deserializes it into T. One overload reads any address and fails on
 * an error status. The other calls a CMS endpoint with a query string, Basic credentials from the
 * configuration singleton and service headers. Each call creates its own HttpClient, so calls
 * share no state.
 */
using Rallanix.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Rallanix.Rest
{
    public class HttpHelper<T>
    {
        public HttpHelper()
        {
        }

        public async Task<T> GetRestServiceDataAsync(string serviceAddress)
        {
            var client = new HttpClient();
            // The no-cache directive asks caches along the way to return a fresh response.
            client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue()
            {
                NoCache = true
            };

            client.BaseAddress = new System.Uri(serviceAddress);
            HttpResponseMessage response = await client.GetAsync(client.BaseAddress);
            // A non-success status throws HttpRequestException here, before any parsing.
            response.EnsureSuccessStatusCode();

            string jsonResult = await response.Content.ReadAsStringAsync();

            T result = JsonConvert.DeserializeObject<T>(jsonResult);

            return result;
        }

        /// <summary>
        /// Get the Async method with token
        /// </summary>
        public async Task<T> GetRestServiceDataAsync(string key, string controller, Dictionary<string, string> queryParameters)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // Offline callers get T built from a bare success flag, which fills T only if T
                // has a matching member.
                return JsonConvert.DeserializeObject<T>("{\"success\":false}");
            }

            var client = new HttpClient();

            UriBuilder builder = new UriBuilder(key);
            // For {a:1, b:2} the query becomes "a=1&b=2", with no URL encoding and replacing any
            // query already in key. Aggregate without a seed throws on an empty dictionary.
            builder.Query = queryParameters.Select(x => x.Key + "=" + x.Value).Aggregate((s1, s2) => s1 + "&" + s2);

            var authToken = Encoding.ASCII.GetBytes($"{Rallanix.Configuration.Configuration.Instance.CMSUsername}:{Rallanix.Configuration.Configuration.Instance.CMSPassword}");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));

            client.DefaultRequestHeaders.Add("Service-Name", controller);
            client.DefaultRequestHeaders.Add("Platform-Consumer", "2");

            HttpResponseMessage response = await client.GetAsync(builder.Uri);

            // The status code is not checked, so error bodies are deserialized as well.
            string jsonResult = await response.Content.ReadAsStringAsync();

			// Every literal "[]" in a Menus response becomes null, so empty arrays deserialize as
			// null rather than empty collections.
			if (controller == "Menus")
				jsonResult = jsonResult.Replace("[]", "null");

			T result = JsonConvert.DeserializeObject<T>(jsonResult);

            return result;

        }
    }
}
