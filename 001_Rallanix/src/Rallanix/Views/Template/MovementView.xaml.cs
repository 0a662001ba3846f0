/*
 * Content view whose tap and click handlers move the app shell to the "terms" and "contact"
 * routes.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Template
{
    public partial class MovementView : ContentView
    {
        public MovementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handlers must return void, so navigation is awaited inside an async void method.
        /// </summary>
        private async void TerminosTapped(object sender, System.EventArgs e)
        {
            await Shell.Current.GoToAsync("terms");
        }

        private async void ContactoClicked(object sender, System.EventArgs e)
        {
            await Shell.Current.GoToAsync("contact");
        }
    }
}
