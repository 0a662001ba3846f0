/*
 * Colombia login page that only sets the base background, using a plain file name string.
 */
namespace Rallanix.Views.Login.Colombia
{
    public class EntryAndPasswordPage : Rallanix.Views.Login.EntryAndPasswordPage
    {
        public EntryAndPasswordPage()
        {
            baseLayout.ImageBackground = "bg_login_colombia.png";
        }
    }
}
