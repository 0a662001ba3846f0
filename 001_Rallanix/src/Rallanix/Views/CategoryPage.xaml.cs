/*
 * Creates its own CategoryViewModel, makes it the page's binding context, and calls Init on it
 * whenever the page appears.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryPage : ContentPage
    {
        CategoryViewModel ViewModel { get; set; }

        public CategoryPage()
        {
            InitializeComponent();

            ViewModel = new CategoryViewModel();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing fires on every appearance, so Init can run more than once for the same
            // view model.
            ViewModel.Init();
        }
    }
}
