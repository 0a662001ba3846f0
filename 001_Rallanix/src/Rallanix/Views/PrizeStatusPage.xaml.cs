/*
 * Builds its own view model, passes it the base layout's toast element and binds it; each time the
 * page appears, it loads delivered and not-exchanged prizes in turn behind a loading indicator,
 * then picks the selected tab index.
 */
using Rallanix.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeStatusPage : ContentPage
    {
        public PrizeStatusViewModel ViewModel;

        public PrizeStatusPage()
        {
            InitializeComponent();
            ViewModel = new PrizeStatusViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
        }

        protected override async void OnAppearing()
        {
            ViewModel.ShowLoading();
            await ViewModel.InitDelivered();
            await ViewModel.InitNotExchanged();

            // The flag is removed once read, so only the next appearance opens index 1; later ones
            // fall back to 0.
            if (Preferences.Get("ShowInTransit", false))
            {
                ViewModel.SelectedViewModelIndex = 1;
                Preferences.Remove("ShowInTransit");
            }
            else 
                ViewModel.SelectedViewModelIndex = 0;

            ViewModel.HideLoading();
        }
    }
}
