/*
 * Creates and binds the news screen's view model, titles the page from the session menu, and
 * reloads the model's data each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.ViewModels;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        public NewsViewModel ViewModel { get; set; }
        public NewsPage()
        {
            InitializeComponent();

            ViewModel = new NewsViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            // Keeps the XAML title if the menu JSON is null or has no entry whose MenuSectionApp
            // is "news".
            TitleLabel.Text = Model.Session.DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "news")?.MenuSection ?? TitleLabel.Text;
        }

        protected override async void OnAppearing()
        {
            // Block stays true until Init finishes, and this runs on every appearance, not just
            // the first.
            ViewModel.Block = true;
            await ViewModel.Init();
            ViewModel.Block = false;
        }
    }
}
