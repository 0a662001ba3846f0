/*
 * Holds one shared CustomerTerminal profile through a single static instance; the private
 * constructor blocks creating any other.
 */
using Rallanix.Extensions;
using Rallanix.WSClient.Model;

namespace Rallanix.DynamicResources
{
    public class CompleteCustomerProfile
    {
        public CustomerTerminal Profile { get; set; }

        public static CompleteCustomerProfile Instance { get; } = new CompleteCustomerProfile();

        private CompleteCustomerProfile()
        {
        }
    }
}
