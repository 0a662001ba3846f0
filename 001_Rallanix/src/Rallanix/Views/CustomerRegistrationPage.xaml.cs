/*
 * Builds the customer registration screen. It binds a view model, titles the page from the dynamic
 * menu, then loads customer data and adds one picker per dynamic field, each bound by list index
 * to that field's value and required-message flag.
 */
using System;
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
	public partial class CustomerRegistrationPage : ContentPage
    {
		public CustomerRegistrationViewModel ViewModel {get; set;}

		public CustomerRegistrationPage ()
		{
			InitializeComponent ();

			ViewModel = new CustomerRegistrationViewModel ();
			ViewModel.ToastModal = baseLayout.toastModal;
			BindingContext = ViewModel;
			if (DynamicMenu.Current.MenuJSON?.response.Find (it => it.MenuSectionApp == "customer_registration") != null)
				TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find (it => it.MenuSectionApp == "customer_registration").MenuSection;
			else
				TitleLabel.Text = "Registro de cliente";
			// InitView is async void, so the constructor returns before customer data arrives and
			// the pickers appear later.
			InitView ();
		}

		async void InitView() {

			await ViewModel.SearchCustomerData ();
			App.Current.Resources.TryGetValue ("Gray1", out var bColor);
			var idx = 0;
			// The empty-container check means later calls, such as from the button, reload data
			// but never add duplicate pickers.
			if (ViewModel.CustomerData?.DynamicFields != null && DynamicsFields.Children.Count==0) {
				foreach (var field in ViewModel.CustomerData.DynamicFields) {
					Template.Entry.PickerFormView fieldView = new Template.Entry.PickerFormView () {
						Field = field,
						Items = field.Options,
						FieldColor = (Color)bColor,
						IsVisible = field.Show,
						ItemDisplayBinding = new Binding ("Value")
					};
					// idx follows list order, so the third field binds to DynamicFields[2].Value.
					fieldView.SetBinding (Template.Entry.PickerFormView.SelectedItemProperty, $"CustomerData.DynamicFields[{idx}].Value");
					fieldView.SetBinding (Template.Entry.PickerFormView.ShowMessageProperty, $"CustomerData.DynamicFields[{idx}].ShowRequired");
					idx++;
					DynamicsFields.Children.Add (fieldView);
				}
			}
		}

		protected override void OnAppearing ()
		{
		}

		void RoundedButton_Clicked(object sender, EventArgs e)
		{
			// Reloads customer data; existing pickers stay, since the container is no longer
			// empty.
			InitView ();
		}
    }
}
