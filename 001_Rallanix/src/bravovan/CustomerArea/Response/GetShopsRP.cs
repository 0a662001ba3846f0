/*
 * Reply holding a list of Shop entries; it is constructed with Success set to true.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GetShopsRP : bravovan.Response
    {
        public List<Shop> Shops { get; set; }
        public GetShopsRP() : base(true)
        {
        }
    }
}
