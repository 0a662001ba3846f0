/*
 * Result of the contact call, with no fields of its own beyond the base response.
 */
using Newtonsoft.Json;
namespace Rallanix.WSClient.Alianzas.response
{
    public class ContactoRP : bravovan.Response
    {
        public ContactoRP() : base(true) { }
    }
}
