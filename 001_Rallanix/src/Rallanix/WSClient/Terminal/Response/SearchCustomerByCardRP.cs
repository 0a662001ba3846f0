/*
 * Paged search result by card; CustomerList starts as an empty list, so it can be iterated before
 * anything fills it.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class SearchCustomerByCardRP : bravovan.Response
    {
        public Pagination Pagination { get; set; }
        public List<CustomerTerminal> CustomerList { get; set; } = new List<CustomerTerminal>();
        public SearchCustomerByCardRP() : base(true)
        {
        }
    }
}
