/*
 * Drives a multi-step account-deletion confirmation in a modal page, where each confirm press
 * moves to the next screen. The constructor shows the first screen, and SetState then advances the
 * private step counter after every call. The second and third screens change only their texts. The
 * fourth confirm press closes the modal and hands off to the optional Interface. Cancel closes the
 * modal at any step.
 */
using Rallanix.Model.Profile;
using Rallanix.Resx;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.RequestDeleteAccount {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class DeleteAccountModalPage : ContentPage {
        /// <summary>
        /// Raises a change notification because the page is its own BindingContext; SetState holds
        /// it true for 300 ms on each step after the first.
        /// </summary>
        public bool Block { 
            get {
                return _block;
            } 
            set {
                _block = value;
                OnPropertyChanged (nameof (Block));
            }
        }

        public DeleteAccountProtocol Interface;
        /// <summary>
        /// Holds the screen the next SetState call will show.
        /// </summary>
        public short Step { get; set; } = 1;
        bool _block = false;
        public DeleteAccountModalPage () {
            InitializeComponent ();
            BindingContext = this;

            cancelButton.Text = "Cancelar";

            // Shows screen 1 and leaves Step at 2, so the first confirm press shows screen 2.
            SetState();
        }

        async void SetState () {
            if (Step == 1) {
                confirmButton.Text = "Continuar";
                title.Text = AppResources.DeleteAccount;
                // The customer's current points from the profile singleton fill the placeholder in
                // the resource text.
                description.Text = String.Format(AppResources.ConfirmTextDeleteAccount1, CustomerProfile.Instance.Points);
            } else if (Step == 2) {
                Block = true;
                await Task.Delay (300);
                Block = false;
                confirmButton.Text = "Confirmar";
                title.Text = AppResources.ConfirmDelete;
                description.Text = AppResources.ConfirmTextDeleteAccount2;
            } else if (Step == 3) {
                Block = true;
                await Task.Delay (300);
                Block = false;
                confirmButton.Text = "Dar de baja";
                title.Text = AppResources.ConfirmDelete;
                description.Text = AppResources.ConfirmTextDeleteAccount3;
            } else {
                // Reached with Step at 4 or above, i.e. after the third confirm press.
                Block = true;
                await Task.Delay (300);
                Block = false;
                await Shell.Current.Navigation.PopModalAsync (true);
                Interface?.InitSurvey();
            }

            // Runs only after the awaits above finish, so Step changes 300 ms after a press from
            // step 2 onward.
            Step++;
        }

        void cancelButton_Clicked (object sender, EventArgs e) {
            // The pop is not awaited, and Interface is not notified on cancel.
            _ = Shell.Current.Navigation.PopModalAsync ();
        }

        void confirmButton_Clicked (object sender, EventArgs e) {
            SetState ();
        }
    }
}
