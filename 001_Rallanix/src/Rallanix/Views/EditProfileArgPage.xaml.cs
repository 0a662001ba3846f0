/*
 * Builds the profile-editing page: the constructor creates the view model, gives its profile and
 * password parts the page's toast modal, binds the page to it, then starts loading. Once the
 * profile has loaded, one picker is added for each dynamic field, bound by list position to that
 * field's value and required-message flag.
 */
using System;
using Rallanix.Model.UserRegistration;
using Rallanix.Views.Template.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileArgPage : ContentPage
    {
        public ViewModels.EditProfileViewModel ViewModel { get; set; }

        public EditProfileArgPage()
        {
            InitializeComponent();
            ViewModel = new ViewModels.EditProfileViewModel();
            ViewModel.Profile.ToastModal = baseLayout.toastModal;
            ViewModel.Password.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            // Not awaited, so the constructor returns before the profile loads and the pickers
            // appear later.
            InitView();
        }
        private async void InitView()
        {
            await ViewModel.Profile.Init();
            var InitIndex = 0;
            // Pickers are added only while the container is empty, so running this again adds no
            // duplicates.
            if (DynamicsFields.Children.Count == 0)
            {
                int idx = 0;
                foreach (var field in ViewModel.Profile.DynamicFields)
                {
                    var fieldView = new PickerFormView(){
                        Field = field,
                        Items = field.Options,
                        ItemDisplayBinding = new Binding("Value")
                    };
                    fieldView.IsEnabled = !field.IsReadOnly;
                    // idx follows the foreach order, so the third field binds to DynamicFields[2],
                    // resolved against the page's BindingContext.
                    fieldView.SetBinding(PickerFormView.SelectedItemProperty, String.Format("Profile.DynamicFields[{0}].Value", idx));
                    fieldView.SetBinding(PickerFormView.ShowMessageProperty, String.Format("Profile.DynamicFields[{0}].ShowRequired", idx));
                    idx++;
                    DynamicsFields.Children.Add(fieldView);
                }
            }
            ViewModel.SelectedViewModelIndex = InitIndex;
        }
    }
}
