/*
 * Reply with no fields beyond Response; it is constructed with Success set to true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GetWishlistRP : bravovan.Response
    {
        public GetWishlistRP() : base(true)
        {
        }
    }
}
