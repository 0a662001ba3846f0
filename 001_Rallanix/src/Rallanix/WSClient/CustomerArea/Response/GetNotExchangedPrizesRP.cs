/*
 * Response object that holds prizes not yet exchanged, as ExchangePrize items.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetNotExchangedPrizesRP : bravovan.Response
    {
        public List<ExchangePrize> Prizes { get; set; }
        /// <summary>
        /// Only code in this assembly can set this pagination.
        /// </summary>
        public bravovan.Model.Pagination Pagination { get; internal set; }

        public GetNotExchangedPrizesRP() : base(true)
        {
        }
    }
}
