/*
 * Reply with no fields beyond Response; Success starts as true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class WishlistRP : bravovan.Response
    {
        public WishlistRP() : base(true)
        {
        }
    }
}
