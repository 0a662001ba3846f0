/*
 * Result of the email-verification call. It declares no members of its own.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class VerifyEmailRP : bravovan.Response
    {
        public VerifyEmailRP() : base(true)
        {
        }
    }
}
