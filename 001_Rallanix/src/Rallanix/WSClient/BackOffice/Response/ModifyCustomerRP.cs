/*
 * A response type with no members of its own; everything comes from the base response.
 */
using bravovan;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.BackOffice.Response
{
    public class ModifyCustomerRP : bravovan.Response
    {
        public ModifyCustomerRP() : base(true) { }
    }
}
