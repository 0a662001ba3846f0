/*
 * Address and contact data that ExchangePrizesRQ escapes into its shippingInformation block.
 */
namespace Rallanix.WSClient.Model
{
    public class ShippingInformation
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3{ get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// ContactTelephone and VisitHour are written only when non-null. The other fields are
        /// always written.
        /// </summary>
        public string ContactTelephone { get; set; }
        public string ContactName { get; set; }
        public string VisitHour { get; set; }
        public string Note { get; set; }
        public string ForeignShipping { get; set; }
    }
}
