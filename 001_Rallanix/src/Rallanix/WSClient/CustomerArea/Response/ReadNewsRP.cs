/*
 * Result of the read-news call. It declares no members of its own.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class ReadNewsRP : bravovan.Response
    {
        public ReadNewsRP() : base(true)
        {
        }
    }
}
