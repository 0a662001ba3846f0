/*
 * Holds the reply to a shops call as a list of Shop entries, built on the base response
 * constructed with true.
 */
using bravovan;
using bravovan.Model;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using System.Collections.Generic;

namespace Rallanix.WSClient.BackOffice.Response
{
    public class GetShopsRP : bravovan.Response
    {
        public GetShopsRP() : base(true) { }
        public List<Shop> Shops { get; set; }
    }
}
