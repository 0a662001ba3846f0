/*
 * Login result that adds the token read from LoginWSResponse.
 */
namespace Rallanix.WSClient.Alianzas.response
{
    public class LoginWSRP : bravovan.Response
    {
        public string Token { get; set; }
        public LoginWSRP() : base(true) { }

    }
}
