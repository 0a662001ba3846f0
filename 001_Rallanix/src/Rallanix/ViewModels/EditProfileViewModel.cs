/*
 * Groups a profile view model and a password view model for the edit-profile screen and notifies
 * views when the selected index between them changes. BackCommand pops the current page from the
 * Shell navigation stack.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class EditProfileViewModel : BaseViewModel
    {

        int _selectedViewModelIndex;

        public ProfileViewModel Profile { get; set; }
        public PasswordViewModel Password { get; set; }

        public ICommand BackCommand { get; set; }

        public EditProfileViewModel()
        {
            this.Profile = new ProfileViewModel();
            this.Password = new PasswordViewModel();

            this.BackCommand = new Command(async ()=> await this.Back());
        }

        public async Task Back()
        {
            await Shell.Current.Navigation.PopAsync();
        }
        /// <summary>
        /// Both child view models are created once in the constructor, so switching the index does
        /// not reset their state.
        /// </summary>
        public int SelectedViewModelIndex
        {
            get => _selectedViewModelIndex;
            set
            {
                _selectedViewModelIndex = value;
                this.OnPropertyChanged("SelectedViewModelIndex");
            }
        }

    }
}
