/*
 * Empty model with only a parameterless constructor; it holds no data.
 */
namespace Rallanix.Model
{
    public class TicketRP
    {
        public TicketRP()
        {
        }
    }

}
