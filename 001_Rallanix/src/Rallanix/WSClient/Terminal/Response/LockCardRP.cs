/*
 * Response with no fields of its own; it carries only base Response data.
 */
namespace Rallanix.WSClient.Terminal.Response
{
    public class LockCardRP : bravovan.Response
    {
        public LockCardRP() : base(true)
        {
        }
    }
}
