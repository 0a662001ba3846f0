/*
 * Shows the profile edit form as a modal page: the view model gets the page's toast control and is
 * bound, the form's cancel button is hidden, then profile loading starts without the constructor
 * waiting for it.
 */
using System;
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public partial class EditProfileModalPage : ContentPage
    {
        public EditProfileViewModel ViewModel;

        public EditProfileModalPage()
        {
            InitializeComponent();
            ViewModel = new EditProfileViewModel();
            ViewModel.Profile.ToastModal = toastModal;
            BindingContext = ViewModel;

            editForm.cancelButton.IsVisible = false;

            InitView();
        }

        private async void InitView()
        {
            await ViewModel.Profile.Init();
        }
        
        /// <summary>
        /// Returning false keeps the default back button handling, so the page can still be
        /// dismissed with it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
