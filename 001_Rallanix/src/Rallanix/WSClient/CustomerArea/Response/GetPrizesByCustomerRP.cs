/*
 * Response object that holds PrizeCustomer entries for a customer, plus pagination. Both start
 * null.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetPrizesByCustomerRP : bravovan.Response
    {
        public List<PrizeCustomer> PrizeList { get; set; }
        public bravovan.Model.Pagination Pagination { get; set; }

        public GetPrizesByCustomerRP() : base(true)
        {
        }
    }
}
