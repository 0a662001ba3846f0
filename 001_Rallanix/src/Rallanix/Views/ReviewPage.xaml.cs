/*
 * Builds the review screen, creating its view model, passing it the layout's toast modal, then
 * binding the page to it.
 */
using Rallanix.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewPage : ContentPage
    {
        public ReviewViewModel ViewModel;

        public ReviewPage()
        {
            InitializeComponent();
            ViewModel = new ReviewViewModel();
            // Must follow InitializeComponent, which assigns the named baseLayout element.
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
        }
    }
}
