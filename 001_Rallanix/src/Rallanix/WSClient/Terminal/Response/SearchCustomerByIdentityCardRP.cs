/*
 * Paged search result by identity card; CustomerList starts as an empty list, so it can be
 * iterated before anything fills it.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class SearchCustomerByIdentityCardRP : bravovan.Response
    {
        public Pagination Pagination { get; set; }
        public List<CustomerTerminal> CustomerList { get; set; } = new List<CustomerTerminal>();
        public SearchCustomerByIdentityCardRP() : base(true)
        {
        }
    }
}
