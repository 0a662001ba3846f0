/*
 * Paged search result by personal data; CustomerList has no initializer and stays null until
 * assigned, and Pagination behaves the same way.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class SearchCustomerByPersonalDataRP : bravovan.Response
    {
        public List<CustomerTerminal> CustomerList { get; set; }
        public Pagination Pagination { get; set; }
        public SearchCustomerByPersonalDataRP() : base(true)
        {
        }
    }
}
