/*
 * Creates its own view model, binds the page's XAML to it, and asks it to search exchange prizes
 * each time the page is shown.
 */
using Rallanix.ViewModels;
using Rallanix.Views.Template;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalReviewsPage: ContentPage
    {
        public ModalReviewsViewModel ViewModel;
        public ModalReviewsPage()
        {
            InitializeComponent();

            ViewModel = new ModalReviewsViewModel();

            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, not only the first, so the search repeats whenever
            // the user returns to this page.
            ViewModel.SearchExchangePrizes();
        }
    }
}
