/*
 * Shows a catalog prize page that takes a prize identifier from the navigation query, unescapes it
 * and hands it to its view model, which also serves as the binding context. The title and icon
 * come from the dynamic menu's "catalog" entry.
 */
using Rallanix.Control;
using Rallanix.Model.Session;
using Rallanix.Resx;
using Rallanix.ViewModels;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [QueryProperty(nameof(PrizeId), "prizeId")]
    public partial class CatalogDetailPage : ContentPage
    {
        public string PrizeId
        {
            set
            {
                // Null becomes an empty string because Uri.UnescapeDataString throws on null, and
                // percent-escapes are decoded, so "a%20b" arrives as "a b".
                ViewModel.PrizeRequest = Uri.UnescapeDataString(value ?? string.Empty);
            }
        }
        public CatalogDetailsViewModel ViewModel { get; set; } = new CatalogDetailsViewModel();
        public CatalogDetailPage()
        {
            InitializeComponent();
            this.BindingContext = this.ViewModel;
            // If the menu isn't loaded or has no "catalog" entry, the text becomes null rather
            // than throwing.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "catalog")?.MenuSection;
            pageIcon.Source = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "catalog")?.Image;
        }

        protected override void OnAppearing()
        {
            ViewModel.HideLoading();
        }
    }
}
