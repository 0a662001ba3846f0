/*
 * Shows HTML content loaded by the view model in a web view, reloading it when the page appears
 * and on "connectivityChanged" messages while the session flag is set.
 */
using Rallanix.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        public InfoViewModel ViewModel { get; set; }

        public InfoPage()
        {
            InitializeComponent();
            ViewModel = new InfoViewModel();
            BindingContext = ViewModel;

            MessagingCenter.Subscribe<string, string>(this, "connectivityChanged", async (sender, arg) =>
            {
                // Messages that arrive without an active session are ignored, so no reload runs.
                if(!Session.Principal.Session)
                    return;

                await Init();
            });
        }

        protected override async void OnAppearing()
        {
            await Init();
        }

        private async Task Init()
        {
            baseLayout.CheckConnectivity();
            // Block is set before the 300 ms delay and the load, and is cleared only after the web
            // view has received the new HTML.
            ViewModel.Block = true;
            await Task.Delay(300);
            await ViewModel.Init();
            browser.Source = new HtmlWebViewSource { Html = ViewModel.Content };
            ViewModel.Block = false;
        }
    }
}
