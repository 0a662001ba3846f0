/*
 * Response object that holds the customer's catalogs. The Catalogs list stays null until assigned.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetCatalogsByCustomerRP : bravovan.Response
    {
        public List<Catalog> Catalogs { get; set; }

        public GetCatalogsByCustomerRP() : base(true)
        {
        }
    }
}
