using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.ViewModels;
using Rallanix.Services.Api;
using Rallanix.Services.Settings;
using Rallanix.Messages;
using Rallanix.PopupViews.Alert;
using Rallanix.PopupViews.Loading;
using Xamarin.Essentials;
using Rallanix.Services.Language;
using Rallanix.Helpers;
using Rallanix.Models;
using Rallanix.Services.Geolocator;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Rallanix.PopupViews.Menu;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace Rallanix.Views.Login.Mexico
{
    /// <summary>
    /// Mexico entry page: only the background differs from the shared page; registration stays
    /// available.
    /// </summary>
    public class EntryPage : Views.Login.EntryPage
    {
        public EntryPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_mexico.png");
            // InitComponent is empty, so this call currently changes nothing.
            InitComponent();
        }
        void InitComponent()
        {
        }

    }
}
