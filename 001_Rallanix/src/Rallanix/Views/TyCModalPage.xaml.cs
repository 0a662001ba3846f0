/*
 * Shows the view model's terms string as HTML in the web view, and blocks the hardware back button
 * while the page is open.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TyCModalPage : ContentPage
    {
        public TyCModalViewModel ViewModel { get; set; }

        public TyCModalPage()
        {
            InitializeComponent();
            ViewModel = new TyCModalViewModel();
            BindingContext = ViewModel;
            // This runs after ViewModel is assigned because GetInfo reads the terms from it.
            GetInfo();
        }

        void GetInfo()
        {
            HtmlWebViewSource source = new HtmlWebViewSource();
            source.Html = ViewModel.GetTerms();
            browser.Source = source;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }
    }
}
