/*
 * Holds the reply to a shops-by-dealer call: a list of Shop entries plus a Pagination value, built
 * on the base response constructed with true.
 */
using bravovan;
using bravovan.Model;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using System.Collections.Generic;

namespace Rallanix.WSClient.BackOffice.Response
{
    public class GetShopsByDealerRP : bravovan.Response
    {
        public GetShopsByDealerRP() : base(true) { }
        public List<Shop> Shops { get; set; }
        public Pagination Pagination { get; set; }
    }
}
