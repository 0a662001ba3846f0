/*
 * Sets up the contact screen by creating its view model, giving it the layout's toast modal,
 * binding it, taking the title from the dynamic menu's "contact" entry, and then initializing it.
 */
using Xamarin.Forms;
using Rallanix.ViewModels;
using Rallanix.Model.Session;

namespace Rallanix.Views
{
    public partial class ContactPage : ContentPage
    {

        ContactViewModel ViewModel { get; set; }
        public ContactPage()
        {
            InitializeComponent();

            ViewModel = new ContactViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            // If the menu JSON is null or has no "contact" entry, the title text becomes null.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp== "contact")
                                                                    ?.MenuSection;

            ViewModel.Init();
        }


        protected override void OnAppearing()
        {
           
        }

    }
}
