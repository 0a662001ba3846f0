/*
 * Reply with no fields beyond Response; Success starts as true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class ReadPushRP : bravovan.Response
    {
        public ReadPushRP() : base(true)
        {
        }
    }
}
