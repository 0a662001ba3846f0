/*
 * Code-behind for a XAML-compiled page whose close handler leaves the page by moving back through
 * Shell navigation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewSuccessPage : ContentPage
    {
        public ReviewSuccessPage()
        {
            InitializeComponent();
        }

        // EVENTS

        async void CloseClicked(System.Object sender, System.EventArgs e)
        {
            // Relative '..' segments go back from the current location instead of naming a fixed
            // route.
            await Shell.Current.GoToAsync("..//..");
        }
    }
}
