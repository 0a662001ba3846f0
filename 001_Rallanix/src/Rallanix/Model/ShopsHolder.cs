using Rallanix.Configuration;
using Rallanix.Model.Ticket;
using Rallanix.Rest;
using MonkeyCache.FileStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Rallanix.Model
{
    /// <summary>
    /// Singleton that loads the branch list and caches it on the device under MonkeyCache keys.
    /// </summary>
    public class ShopsHolder
    {
        private string CacheKey { get; } = "BRANCHS_CMS";
        private string JsonCacheKey { get; } = "BRANCHS_CMS_JSON";

        public static ShopsHolder Instance { get; } = new ShopsHolder();
        private ShopsHolder()
        {

        }

        /// <summary>
        /// Loads shops from the ticket JSON service and caches them for one hour under a key
        /// separate from the one used by SearchShops.
        /// </summary>
        public async Task<List<SHOP>> SearchShopsJSON()
        {
            HttpHelper<ShopJSON> service = new HttpHelper<ShopJSON>();

            ShopJSON shopJSON = await service.GetRestServiceDataAsync(Configuration.Configuration.Instance.TicketShopsURL);

            // OfType drops null entries; a null shops array makes this throw.
            List<SHOP> shops = shopJSON.shops.OfType<SHOP>().ToList();
            Barrel.Current.Add(JsonCacheKey, shops, TimeSpan.FromHours(1));

            return shops;
        }

        /// <summary>
        /// Returns the cached list while it is unexpired and non-empty, otherwise reloads and
        /// caches it for seven days.
        /// </summary>
        public async Task<List<WSClient.Model.Shop>> SearchShops()
        {
            // The methods store different element types under separate keys, so the cached data
            // matches the type read here.
            if (!(Barrel.Current.IsExpired(key: CacheKey)) && Barrel.Current.Get<List<WSClient.Model.Shop>>(CacheKey).Count > 0)
            {
                return Barrel.Current.Get<List<WSClient.Model.Shop>>(CacheKey); 
            }
            var shops = await CallShopService();
            Barrel.Current.Add(key: CacheKey, data: shops, expireIn: TimeSpan.FromDays(7));
            return shops;
        }

        private async Task<List<WSClient.Model.Shop>> CallShopService()
        {
            var shopRq = new bravovan.CustomerArea.Request.GetShopsRQ();
            shopRq.Session = await DynamicResources.TokenResource.Instance.CustomerArea();
            shopRq.Visible = true;
            // Requests at most 300 shops in one page starting at 0; branches beyond that are not
            // returned.
            shopRq.Pagination = new bravovan.Model.Pagination
            {
                InitLimit = 0,
                RowCount = 300
            };
            var response = await shopRq.Send();
            return response.Shops;
        }
    }
}
