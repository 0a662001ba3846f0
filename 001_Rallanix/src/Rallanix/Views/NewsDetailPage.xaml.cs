/*
 * Shows the news item named by the "newsId" query value, which is unescaped into the view model's
 * request; on appearing, loading hides once the read notification completes.
 */
using Rallanix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [QueryProperty(nameof(NewsId), "newsId")]
    public partial class NewsDetailPage : ContentPage
    {
        public string NewsId
        {
            // A null value becomes an empty string; "a%20b" arrives as "a b".
            set => ViewModel.NewsRequest = Uri.UnescapeDataString(value ?? string.Empty);
        }
        public NewsDetailViewModel ViewModel { get; set; } = new NewsDetailViewModel();
        public NewsDetailPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
        protected async override void OnAppearing()
        {
            await ViewModel.NotifyRead();
            ViewModel.HideLoading();
        }
    }
}
