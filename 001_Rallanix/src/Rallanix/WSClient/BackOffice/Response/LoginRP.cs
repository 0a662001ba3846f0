/*
 * Holds the reply to a login as the Operator it returns, on the base response constructed with
 * true.
 */
using bravovan;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;

namespace Rallanix.WSClient.BackOffice.Response
{
    public class LoginRP : bravovan.Response
    {
        public LoginRP() : base(true) { }
        public Operator Operator { get; set; }
    }
}
