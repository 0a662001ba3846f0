/*
 * Response object that holds a page of exchange prizes and its pagination.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetExchangePrizesRP : bravovan.Response
    {
        public List<ExchangePrize> Prizes { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign Pagination.
        /// </summary>
        public bravovan.Model.Pagination Pagination { get; internal set; }

        public GetExchangePrizesRP() : base(true)
        {
        }
    }
}
