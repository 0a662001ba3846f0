/*
 * Result of the sale-by-card call. It adds no members of its own.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class SaleByCardRP : bravovan.Response
    {
        public SaleByCardRP() : base(true)
        {
        }
    }
}
