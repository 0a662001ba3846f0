/*
 * Loads the geographic levels (states and the levels below them) from the customer-area service
 * page by page and caches the results on disk with MonkeyCache. GeoLevels1 caches the top level
 * for thirty days under one key. GeoLevels2 caches each child list for seven days under a key
 * built from the level and parent id. Both return a cached list only when it has not expired and
 * is non-empty, and otherwise call SearchGeoLevels.
 */
using Rallanix.Configuration;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MonkeyCache.FileStore;

namespace Rallanix.DynamicResources
{
    public class GeoLevelsResources
    {

        private static GeoLevelsResources _Instance = new GeoLevelsResources();

        private static string CacheKeyGeoLevel1 { get; } = "GEO_LEVEL1";
        private static string CacheKeyGeoLevel2 { get; } = "GEO_LEVEL2";

        /// <summary>
        /// Page size for each request, which is also the step by which the start offset moves.
        /// </summary>
        private static int SHIFT { get; } = 100;

        public static GeoLevelsResources Instance { get { return _Instance; } }

        private GeoLevelsResources()
        { }

        /// <summary>
        /// Requests pages of SHIFT rows until the offset reaches the reported total. For example, a
        /// total of 250 gives offsets 0, 100 and 200, and the loop stops when the offset reaches
        /// 300.
        /// </summary>
        public async Task<List<GeoLevel>> SearchGeoLevels(long Father, GeoLevelID levelID)
        {
            List<GeoLevel> geoLevels = new List<GeoLevel>();
            // recordsTotal is always assigned before the loop condition reads it, because a failed
            // answer leaves the loop through the break.
            int initLimit = 0, recordsTotal;

            // Iteration for all pages
            do
            {
                // Construir el request
                var request = new GetGeoLevelsRQ
                {
                    // Obtener el token y guardarlo en la instancia
                    Session = await TokenResource.Instance.CustomerArea(),
                    FatherId = Father,
                    Level = (int)levelID,
                    Pagination = new bravovan.Model.Pagination()
                    {
                        InitLimit = initLimit,
                        RowCount = SHIFT
                    }
                };

                // Enviar la petición
                GetGeoLevelsRP response = await request.Send();

                // Si es token inválido o hay un problema al realizar la petición
                if (!response.AnswerCode.Equals(ClientCode.CORRECT))
                    break;

                // Update de pagination configuration
                recordsTotal = response.Pagination.RecordsTotal.Value;
                // The total is re-read from every page, so the stop point follows the latest value
                // the server reports.
                initLimit += SHIFT;

                // Add the elements
                geoLevels.AddRange(response.GeoLevelList);

            } while (initLimit < recordsTotal);

            // If a page fails, the rows gathered so far are returned, and on a first-page failure
            // that is an empty list.
            return geoLevels;
        }

        public async Task<List<GeoLevel>> GeoLevels1()
        {
            // An empty cached list does not count as a hit, so an empty result is fetched again on
            // the next call.
            if (!Barrel.Current.IsExpired(CacheKeyGeoLevel1) && Barrel.Current.Get<List<GeoLevel>>(CacheKeyGeoLevel1).Count > 0)
                return Barrel.Current.Get<List<GeoLevel>>(CacheKeyGeoLevel1);

            var levels = await Instance.SearchGeoLevels(Configuration.Configuration.Instance.CountryCode, GeoLevelID.ESTADO);
            Barrel.Current.Add(CacheKeyGeoLevel1, levels, TimeSpan.FromDays(30));

            return levels;
        }

        public async Task<List<GeoLevel>> GeoLevels2(long fatherId, GeoLevelID levelID)
        {
            // The level and parent id are joined with no separator, so parent 12 gives a key
            // ending in the level name followed by 12.
            if (!Barrel.Current.IsExpired($"{CacheKeyGeoLevel2}-{levelID}{fatherId}") && Barrel.Current.Get<List<GeoLevel>>($"{CacheKeyGeoLevel2}-{levelID}{fatherId}").Count > 0)
                return Barrel.Current.Get<List<GeoLevel>>($"{CacheKeyGeoLevel2}-{levelID}{fatherId}");

            var levels = await Instance.SearchGeoLevels(fatherId, levelID);
            Barrel.Current.Add($"{CacheKeyGeoLevel2}-{levelID}{fatherId}", levels, TimeSpan.FromDays(7));

            return levels;
        }
    }
}
