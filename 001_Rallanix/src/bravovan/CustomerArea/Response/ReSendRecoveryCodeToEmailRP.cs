/*
 * Reply with no fields beyond Response; Success starts as true.
 */
namespace bravovan.CustomerArea.Response
{
    public class ReSendRecoveryCodeToEmailRP : bravovan.Response
    {
        public ReSendRecoveryCodeToEmailRP() : base(true)
        {
        }
    }
}
