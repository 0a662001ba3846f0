/*
 * Response carrying one terminal customer record in Customer, which stays null until something
 * sets it.
 */
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.Terminal.Response
{
    public class GetInfoRP : bravovan.Response
    {
        public CustomerTerminal Customer { get; set; }
        public GetInfoRP() : base(true)
        {
        }
    }
}
