/*
 * Reply carrying a bravovan.Model.Customer; Success starts true until error parsing clears it.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GetCustomerRP : bravovan.Response
    {
        public bravovan.Model.Customer Customer { get; set; }
        public GetCustomerRP() : base(true)
        {
        }
    }
}
