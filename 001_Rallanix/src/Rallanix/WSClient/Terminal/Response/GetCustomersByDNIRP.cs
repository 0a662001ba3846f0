/*
 * Result of GetCustomersByDNIRQ.HandleResonde; CustomerList is empty rather than null when no
 * customer matched.
 */
using Rallanix.Common;
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class GetCustomersByDNIRP : bravovan.Response
    {
        public List<CustomerTerminal> CustomerList { get; set; }
        public GetCustomersByDNIRP() : base(true)
        {
        }
    }
}
