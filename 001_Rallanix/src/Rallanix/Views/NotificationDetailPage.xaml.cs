/*
 * Shows one notification's details, passing the navigation query value to a view model that the
 * page binds to and marks read on appearance.
 */
using System;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(NotificationId), "notificationId")]
    public partial class NotificationDetailPage : ContentPage
    {
        /// <summary>
        /// The query value arrives URL-escaped, so it is unescaped first; a null value becomes an
        /// empty string.
        /// </summary>
        public string NotificationId { set { ViewModel.NotificationRequest = Uri.UnescapeDataString(value ?? string.Empty); } }

        public NotificationDetailViewModel ViewModel = new NotificationDetailViewModel();

        public NotificationDetailPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            ViewModel.HideLoading();
        }

        protected override void OnAppearing()
        {
            // This runs on every appearance, not only the first.
            ViewModel.RegisterRead();
        }

    }
}
