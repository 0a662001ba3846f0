/*
 * Shows promotion details: the Shell query value "promotionId" is unescaped into the view model,
 * which is the page's binding context, and HideLoading is called on it whenever the page appears.
 */
using System;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [QueryProperty(nameof(PromotionId), "promotionId")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionDetailPage : ContentPage
    {
        public string PromotionId
        {
            set
            {
                // Null is turned into an empty string so that unescaping cannot throw; for
                // example, "a%20b" becomes "a b".
                ViewModel.PromotionRequest = Uri.UnescapeDataString(value ?? string.Empty);
            }
        }
        PromotionsDetailslViewModel ViewModel = new PromotionsDetailslViewModel();

        public PromotionDetailPage()
        {
            InitializeComponent();

            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.HideLoading();
        }
    }
}
