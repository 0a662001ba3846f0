/*
 * Plain data holder for a user's profile: name, document, username, contact data, card and an
 * integer points balance.
 */
namespace Rallanix.Model.SaleRegistration
{
    public class UserInfo
    {
        public string Name { get; set; }
        public string Document { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string Card { get; set; }
        public int Points { get; set; }

        public UserInfo()
        {
        }
    }
}
