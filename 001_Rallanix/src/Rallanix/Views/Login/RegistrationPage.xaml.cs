/*
 * Builds a registration form whose fields come from data loaded at runtime. The constructor
 * creates a LoginRegistrationViewModel for the given register type, hands it the page's navigation
 * and toast, binds it, blocks the UI, and starts InitView. InitView awaits SearchResources, then
 * adds a picker for each dynamic field and entries for OtherColony and References. Each added view
 * is bound by path back into CustomerData, and Block is cleared at the end. The button handler
 * reruns InitView, and the hardware back button is routed to the view model's ReturnCommand.
 */
using Rallanix.Model.UserRegistration;
using Rallanix.ViewModels;
using Rallanix.Views.Template.Entry;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : ContentPage
    {
        public LoginRegistrationViewModel ViewModel { get; set; }
        public RegistrationPage(TypeRegister typeRegister)
        {
            InitializeComponent();
            ViewModel = new LoginRegistrationViewModel(typeRegister);
            ViewModel.Navigation = Navigation;
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            // Block stays set until InitView reaches its last line.
            ViewModel.Block = true;
            InitView();
        }
        /// <summary>
        /// Declared async void so the constructor can start it without awaiting, which means the
        /// constructor returns before any dynamic field exists.
        /// </summary>
        async void InitView()
        {
            await ViewModel.SearchResources();
            var index = 0;
            // The Children.Count check stops a rerun from adding the pickers twice. ShowView is
            // only set when the pickers are built.
            if (ViewModel.CustomerData?.DynamicFields != null && DynamicsFields.Children.Count == 0)
            {
                foreach (var field in ViewModel.CustomerData.DynamicFields)
                {
                    var fieldView = new PickerFormView {
                        Field = field,
                        Items = field.Options,
                        FieldColor = Color.White,
                        IsEnabled = !field.IsReadOnly,
                        IsVisible = field.Show,
                        ItemDisplayBinding = new Binding("Value")
                    };

                    // Bindings use the item's position. The third field (index 2) binds to
                    // CustomerData.DynamicFields[2].Value, so index must advance in step with the
                    // foreach order.
                    fieldView.SetBinding(PickerFormView.SelectedItemProperty, $"CustomerData.DynamicFields[{index}].Value");
                    fieldView.SetBinding(PickerFormView.ShowMessageProperty, $"CustomerData.DynamicFields[{index}].ShowRequired");
                    index += 1;
                    DynamicsFields.Children.Add(fieldView);
                }
                ViewModel.ShowView = true;
            }
            // Unlike the dynamic fields, these text fields have no guard against being added again
            // on a later run.
            if (ViewModel.CustomerData?.OtherColony != null && ViewModel.CustomerData.OtherColony.Show)
            {
                var fieldView = new EntryFormView {
                    Field = ViewModel.CustomerData.OtherColony,
                    IsEnabled = string.IsNullOrEmpty(ViewModel.CustomerData.OtherColony.Value)
                };

                fieldView.SetBinding(EntryFormView.TextProperty, $"CustomerData.OtherColony.Value");
                fieldView.SetBinding(EntryFormView.ShowMessageProperty, $"CustomerData.OtherColony.ShowRequired");
                FieldStackLayout.Children.Add(fieldView);
            }

            if (ViewModel.CustomerData?.References != null && ViewModel.CustomerData.References.Show)
            {
                var fieldView = new EntryFormView {
                    Field = ViewModel.CustomerData.References,
                    IsEnabled = string.IsNullOrEmpty(ViewModel.CustomerData.References.Value)
                };

                fieldView.SetBinding(EntryFormView.TextProperty, $"CustomerData.References.Value");
                fieldView.SetBinding(EntryFormView.ShowMessageProperty, $"CustomerData.References.ShowRequired");
                FieldStackLayout.Children.Add(fieldView);
            }
            ViewModel.Block = false;
        }
        protected override void OnAppearing()
        {
            ViewModel.HideLoading();
        }

        void RoundedButton_Clicked(object sender, EventArgs e)
        {
            // Reloads the resources and runs the field-building steps again.
            InitView();
        }

        void Handle_Focused(object sender, FocusEventArgs e)
        {
            ViewModel.IsFocused = true;
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            ViewModel.IsFocused = false;
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.ReturnCommand.Execute(null);
            // Returning true consumes the back press, so only ReturnCommand decides what happens
            // next.
            return true;
        }
    }
}
