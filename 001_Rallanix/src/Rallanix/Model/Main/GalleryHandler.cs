/*
 * Loads banner galleries for a card category through GalleryHandler.Current.
 * SearchGalleriesOptions reads the MonkeyCache Barrel first and calls the CMS Galleries resource
 * only when that category's entry has expired, then stores the result in Gallery. Callers must
 * await SearchGalleriesOptions before reading Gallery, which holds only the most recently loaded
 * category; for example, categoryCard "2" uses key "GALLERY_2".
 */
using System.Net.Mime;
using Rallanix.Configuration;
using Rallanix.Extensions;
using Rallanix.Rest;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using Plugin.Media;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rallanix.Model.Main
{
    /// <summary>
    /// Singleton that loads the banner galleries, reusing a one-hour file cache kept per
    /// category.
    /// </summary>
    public class GalleryHandler
    {
        public static GalleryHandler Current { get; } = new GalleryHandler();
        public static string CacheKey { get; } = "GALLERY";
        public GalleryResponse Gallery { get; set; }


        private GalleryHandler() { }

        public async Task SearchGalleriesOptions(string categoryCard)
        {
            GalleryResponse response;
            // The cache key includes categoryCard, so each category keeps its own gallery.
            string categoryKey = CacheKey + "_" + categoryCard;
            if (!Barrel.Current.IsExpired(categoryKey)) // check cache FIRST
            {
                response = Barrel.Current.Get<GalleryResponse>(categoryKey);
            }
            else
            {
                response = await CallGalleriesService(categoryCard);
                // Whatever the service returned is stored for one hour, including a response whose
                // code is not a success. Later calls for the same category reuse it until it
                // expires.
                Barrel.Current.Add(categoryKey, response, TimeSpan.FromHours(1));
            }

            // Replaces the result from any previously loaded category.
            Gallery = response;
        }

        private async Task<GalleryResponse> CallGalleriesService(string categoryCard)
        {
            HttpHelper<GalleryResponse> service = new HttpHelper<GalleryResponse>();
            var response = await service.GetRestServiceDataAsync(
                Configuration.Configuration.Instance.CMS, "Galleries", new Dictionary<string, string>() { { "GalleryCat", categoryCard } });
            return response;
        }
    }


    public class GalleryResponse
    {
        public string code { get; set; }
        public string message { get; set; }
        public List<Gallery> response { get; set; }
    }
}
