/*
 * Response object that holds one Campaign, which is null until something assigns it.
 */
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetCampaignRP : bravovan.Response
    {
        public Campaign Campaign { get; set; }

        public GetCampaignRP() : base(true)
        {
        }
    }
}
