/*
 * Response object that holds a list of countries and the bravovan.Model.Pagination that came with
 * it. Both stay null until set.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetCountryRP : bravovan.Response
    {
        public List<Country> Countries { get; set; }
        public bravovan.Model.Pagination Pagination { get; set; }

        public GetCountryRP() : base(true)
        {
        }
    }
}
