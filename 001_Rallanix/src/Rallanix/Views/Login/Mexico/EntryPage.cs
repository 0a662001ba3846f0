/*
 * Subclasses the base login entry page and, in its constructor, changes only the inherited
 * layout's background image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.ViewModels;
using Xamarin.Essentials;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace Rallanix.Views.Login.Mexico
{
    public class EntryPage : Views.Login.EntryPage
    {
        public EntryPage()
        {
            // Runs after the base constructor, so this image replaces any background the base page
            // set.
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_mexico.png");
            InitComponent();
        }
        void InitComponent()
        {
        }

    }
}
