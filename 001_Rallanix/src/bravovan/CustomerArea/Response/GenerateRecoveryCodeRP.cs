/*
 * Reply to a recovery-code request; it is constructed with Success set to true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GenerateRecoveryCodeRP : bravovan.Response
    {
        public GenerateRecoveryCodeRP() : base(true)
        {
        }
    }
}
