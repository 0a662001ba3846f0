/*
 * Reply to a password change that holds a Card; it starts with Success set to true.
 */
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class ChangePasswordRP : bravovan.Response
    {
        public Card Card { get; set; }

        public ChangePasswordRP() : base(true)
        {
        }
    }
}
