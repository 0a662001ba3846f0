/*
 * Shows the promotions page: the constructor binds a new view model and sets the title from the
 * menu, and each appearance awaits the view model's Init before hiding loading.
 */
using Rallanix.ViewModels;
using System;
using Rallanix.Model.Session;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionsPage : ContentPage
    {

        PromotionsViewModel ViewModel;




        public PromotionsPage()
        {
            InitializeComponent();
            ViewModel = new PromotionsViewModel();
            BindingContext = ViewModel;
            // The title stays null when the menu data or its "promotions" entry is absent.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "promotions")?.MenuSection;

           
            

        }


        protected override async void OnAppearing()
        {
            await ViewModel.Init();
           
            ViewModel.HideLoading();

        }

    }
}
