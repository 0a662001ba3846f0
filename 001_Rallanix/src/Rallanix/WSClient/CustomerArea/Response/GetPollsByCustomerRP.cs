/*
 * Response object that holds a customer's polls and the pagination of that list. Both start null.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetPollsByCustomerRP : bravovan.Response
    {
        public List<Poll> Polls { get; set; }
        public bravovan.Model.Pagination Pagination { get; set; }

        public GetPollsByCustomerRP() : base(true)
        {
        }
    }
}
