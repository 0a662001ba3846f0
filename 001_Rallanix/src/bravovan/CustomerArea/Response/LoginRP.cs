/*
 * Reply carrying a CustomerLogin and a CustomerCampaign; it is constructed with Success set to
 * true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class LoginRP : bravovan.Response
    {
        public CustomerLogin Customer { get; set; }

        public CustomerCampaign Campaign { get; set; }

        public LoginRP() : base(true)
        {
        }

    }
}
