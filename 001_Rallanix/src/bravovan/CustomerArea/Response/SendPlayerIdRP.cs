/*
 * Reply with no fields beyond Response; Success starts as true.
 */
namespace bravovan.CustomerArea.Response
{
    public class SendPlayerIdRP : bravovan.Response
    {
        public SendPlayerIdRP() : base(true)
        {
        }

    }
}
