/*
 * Paged search result by personal data within a campaign; unlike the card searches, CustomerList
 * has no initializer and stays null until assigned.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class SearchCustomerByPersonalDataByCampaignRP : bravovan.Response
    {
        public List<CustomerTerminal> CustomerList { get; set; }
        public Pagination Pagination { get; set; }
        public SearchCustomerByPersonalDataByCampaignRP() : base(true)
        {
        }
    }
}
