/*
 * A sale line with code, price and amount. SaleTicketId stays null unless set.
 */
namespace Rallanix.WSClient.Model
{
    public class SaleProduct
    {
        public string Code { get; set; }
        public double Price { get; set; }
        public double Amount { get; set; }
        public long? SaleTicketId { get; set; }
    }
}
