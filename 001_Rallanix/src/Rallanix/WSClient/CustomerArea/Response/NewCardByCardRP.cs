/*
 * Result of the new-card-by-card call. It adds nothing to the base response.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class NewCardByCardRP : bravovan.Response
    {
        public NewCardByCardRP() : base(true)
        {
        }
    }
}
