/*
 * Code-behind for the catalog screen. The constructor gives the shared CatalogViewModel the
 * layout's toast modal, makes it the binding context, sets the title and icon from the menu entry
 * whose MenuSectionApp is "catalog", and then calls Init. A lateral filter panel opens by
 * animating to TranslationX -280 over a background faded to 0.7. Closing, applying or picking an
 * element animates it back to 280 and hides the background. Search text changes go through the
 * view model's ApplyFilter.
 */
using System;
using System.Threading.Tasks;
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using Rallanix.Views.Template;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogPage : ContentPage
    {
        public CatalogPage()
        {
            InitializeComponent();
            
            CatalogViewModel.Current.ToastModal = baseLayout.toastModal;
            BindingContext = CatalogViewModel.Current;
            // The null-conditional chain leaves the text null when MenuJSON is null or no entry
            // matches "catalog".
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "catalog")?.MenuSection;

            pageIcon.Source = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "catalog")?.Image;

            CatalogViewModel.Current.Init();
        }
        protected override void OnAppearing()
        {
        }
        //FILTERS
        private async void LinkButton_Clicked(object sender, System.EventArgs e)
        {
            filter.Init();
            filterBackground.IsVisible = true;
            // Opacity is reset to 0 after showing the background so FadeTo always starts from
            // fully transparent.
            filterBackground.Opacity = 0;
            await Task.WhenAll
            (
                filter.TranslateTo(-280, 0, 300, Easing.SinInOut),
                filterBackground.FadeTo(0.7, 300, Easing.SinInOut)
            );
            // The final values are pinned after both animations finish, so the panel and
            // background end in their exact open state.
            filter.TranslationX = -280;
            filterBackground.Opacity = 0.7;
        }
        private async void filter_CloseFilter(object sender, EventArgs e)
        {
            await Task.WhenAll
            (
                filter.TranslateTo(280, 0, 300, Easing.SinInOut),
                filterBackground.FadeTo(0, 300, Easing.SinInOut)
            );
            filter.TranslationX = 280;
            // The background is hidden only after the fade completes, so the fade-out stays
            // visible.
            filterBackground.IsVisible = false;
        }
        private void CustomSearchBar_TextChanged(object sender, CustomSearchBar.TextChangeArgs e)
        {
            CatalogViewModel.Current.ApplyFilter();
        }
        private async void filter_ElementSelected(object sender, LateralFilterView.SelectedElementArgs e)
        {
            await Task.WhenAll
            (
                filter.TranslateTo(280, 0, 300, Easing.SinInOut),
                filterBackground.FadeTo(0, 300, Easing.SinInOut)
            );
            filter.TranslationX = 280;
            filterBackground.IsVisible = false;
            // Find returns null when no prize has the selected Id, and that null is what the
            // command receives.
            CatalogViewModel.Current.ShowDetailCommand.Execute(Model.PrizeCatalog.PrizesHolder.Instance.PrizesComplete.Find(it => it.Id == e.Id));
        }
        private void filter_TextChanged(object sender, LateralFilterView.TextChangedArgs e)
        {
            // SearchText is stored first because ApplyFilter runs on the view model's current
            // state.
            CatalogViewModel.Current.SearchText = e.Text;
            CatalogViewModel.Current.ApplyFilter();
        }

        private async void filter_ApplyFilter(object sender, EventArgs e)
        {
            await Task.WhenAll
(
    filter.TranslateTo(280, 0, 300, Easing.SinInOut),
    filterBackground.FadeTo(0, 300, Easing.SinInOut)
);
            filter.TranslationX = 280;
            CatalogViewModel.Current.ApplyFilter();
            filterBackground.IsVisible = false;
        }
    }
}
