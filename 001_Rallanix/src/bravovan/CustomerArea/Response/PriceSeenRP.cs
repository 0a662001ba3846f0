/*
 * Reply with no fields beyond Response; Success starts as true.
 */
namespace bravovan.CustomerArea.Response
{
    public class PriceSeenRP : bravovan.Response
    {
        public PriceSeenRP() : base(true)
        {
        }
    }
}
