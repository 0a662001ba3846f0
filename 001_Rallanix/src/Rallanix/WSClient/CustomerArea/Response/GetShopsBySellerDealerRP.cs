/*
 * Response object that holds the shops returned by the call. The list starts null.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetShopsBySellerDealerRP : bravovan.Response
    {
        public List<Shop> Shops { get; set; }

        public GetShopsBySellerDealerRP() : base(true)
        {
        }
    }
}
