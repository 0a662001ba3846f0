/*
 * Reply carrying a bravovan.Model.Customer; it is constructed with Success set to true.
 */
using bravovan.Model;


namespace bravovan.CustomerArea.Response
{
    public class ModifyCustomerRP : bravovan.Response
    {
        public bravovan.Model.Customer Customer { get; set; }

        public ModifyCustomerRP() : base(true)
        {
        }
    }
}
