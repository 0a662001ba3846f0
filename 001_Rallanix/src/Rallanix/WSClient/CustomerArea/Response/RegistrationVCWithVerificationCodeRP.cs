/*
 * Result of the registration-with-verification-code call. It adds no members.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class RegistrationVCWithVerificationCodeRP : bravovan.Response
    {
        public RegistrationVCWithVerificationCodeRP() : base(true)
        {
        }
    }
}
