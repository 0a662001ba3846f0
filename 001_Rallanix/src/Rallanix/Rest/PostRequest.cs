/*
 * Static helpers that post multipart/form-data bodies, using a new HttpClient for each call. Each
 * PostFormUrlEncoded overload adds one string part per dictionary pair. The first two overloads
 * and Upload also attach a stream, and only those two overloads label it image/jpeg. A non-success
 * status returns null, so callers must treat null as failure, while network errors still surface
 * as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rallanix.Rest
{
    public class PostRequest
    {
        public PostRequest()
        {
        }

        /// <summary>
        /// Uses fileName both as the form field name and as the file name sent with the stream
        /// part.
        /// </summary>
        public static async Task<string> PostFormUrlEncoded(string url, Dictionary<string, string> dict,Stream paramFileStream,string fileName)
        {
            HttpContent fileStreamContent = new StreamContent(paramFileStream);
            // The part is labeled image/jpeg whatever the stream actually contains.
            fileStreamContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("image/jpeg");

            using (HttpClient httpClient = new HttpClient())
            using (var formData = new MultipartFormDataContent())
            {
                foreach (var d in dict)
                {
                    // A null value makes StringContent throw ArgumentNullException, and a null
                    // dictionary throws on enumeration.
                    formData.Add(new StringContent(d.Value), d.Key);
                }
                formData.Add(fileStreamContent, fileName, fileName);
                var response = await httpClient.PostAsync(url, formData);

                // Only the status is checked; a failed status discards the body and yields null.
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                string responseString = await response.Content.ReadAsStringAsync();

                return responseString;
            }
        }

        /// <summary>
        /// Same as the overload above, but the form field name comes from paramName, separate from
        /// the file name: for example, paramName photo with fileName ticket.jpg.
        /// </summary>
        public static async Task<string> PostFormUrlEncoded(string url, Dictionary<string, string> dict, Stream paramFileStream, string paramName, string fileName)
        {
            HttpContent fileStreamContent = new StreamContent(paramFileStream);
            fileStreamContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("image/jpeg");

            using (HttpClient httpClient = new HttpClient())
            using (var formData = new MultipartFormDataContent())
            {
                foreach (var d in dict)
                {
                    formData.Add(new StringContent(d.Value), d.Key);
                }
                formData.Add(fileStreamContent, paramName, fileName);
                var response = await httpClient.PostAsync(url, formData);

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                string responseString = await response.Content.ReadAsStringAsync();

                return responseString;
            }
        }

        /// <summary>
        /// Sends only the dictionary's string parts, still as multipart/form-data.
        /// </summary>
        public static async Task<string> PostFormUrlEncoded(string url, Dictionary<string, string> dict)
        {
            using (HttpClient httpClient = new HttpClient())
            using (var formData = new MultipartFormDataContent())
            {
                foreach (var d in dict)
                {
                    formData.Add(new StringContent(d.Value), d.Key);
                }
                var response = await httpClient.PostAsync(url, formData);

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                string responseString = await response.Content.ReadAsStringAsync();

                return responseString;
            }
        }

        /// <summary>
        /// Posts the stream alone under the field and file name file, with no content type set, and
        /// returns the response body as a stream, or null on a failed status.
        /// </summary>
        public static async Task<Stream> Upload(string actionUrl, Stream paramFileStream)
        {
            HttpContent fileStreamContent = new StreamContent(paramFileStream);
            using (var client = new HttpClient())
            using (var formData = new MultipartFormDataContent())
            {
                formData.Add(fileStreamContent, "file", "file");
                var response = await client.PostAsync(actionUrl, formData);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                return await response.Content.ReadAsStreamAsync();
            }
        }
    }
}
