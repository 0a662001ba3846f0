/*
 * Reply to a recovery-code password change; it starts with Success set to true.
 */
using bravovan.Model;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class ChangePasswordByRecoveryRP:bravovan.Response
    {
        public ChangePasswordByRecoveryRP() : base(true)
        {
        }

    }
}
