/*
 * Builds the profile-editing page by creating its view model, giving both sub-view-models the
 * layout's toast modal, binding it, and then loading the profile before showing the first section.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rallanix.ViewModels;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        public EditProfileViewModel ViewModel { get; set; }

        public EditProfilePage()
        {
            InitializeComponent();

            ViewModel = new EditProfileViewModel();
            ViewModel.Profile.ToastModal = baseLayout.toastModal;
            ViewModel.Password.ToastModal = baseLayout.toastModal;

            BindingContext = ViewModel;
            // InitView runs without being awaited, so the constructor returns before the profile
            // load finishes.
            InitView();
        }

        private async void InitView()
        {
            await ViewModel.Profile.Init();
            // The first section is selected only after the profile load has completed.
            ViewModel.SelectedViewModelIndex = 0;

        }

        protected override void OnAppearing()
        {
        }
    }
}
