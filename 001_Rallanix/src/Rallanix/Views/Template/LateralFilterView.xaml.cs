/*
 * A side filter panel that sets its own FilterViewModel as binding context and reports user
 * actions to its host through events. Typing in the search bar matches the shared prize name list
 * case-insensitively, restricted to the static catalog and category when those are set, then shows
 * up to five suggestions and scrolls to them. Apply and clean run the matching view model command
 * before raising ApplyFilter, and tapping a suggestion raises ElementSelected with its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rallanix.Effect;
using Rallanix.Model.PrizeCatalog;
using Rallanix.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    public partial class LateralFilterView : ContentView
    {
        public class SelectedElementArgs : EventArgs
        {
            public Int64 Id { get; set; }
        }

        public class TextChangedArgs : EventArgs
        {
            public string Text { get; set; }
        }

        FilterViewModel ViewModel { get; set; }

        public event EventHandler<SelectedElementArgs> ElementSelected;

        public event EventHandler<TextChangedArgs> TextChanged;

        public LateralFilterView()

        {
            // The view model is set as BindingContext before InitializeComponent, so XAML bindings
            // resolve against it as soon as the controls are built.
            ViewModel = new FilterViewModel();
            BindingContext = ViewModel;

            InitializeComponent();

        }

        public void Init()
        {
            ViewModel.Init();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            CloseFilter.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CloseFilter;

        public event EventHandler ApplyFilter;

        private void ApplyButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.ApplyCommand.Execute(null);
            ApplyFilter.Invoke(this, EventArgs.Empty);
        }

        private void CleanButton_Clicked(object sender, EventArgs e)
        {
            searchText.Text = "";
            ViewModel.CleanCommand.Execute(null);
            ApplyFilter.Invoke(this, EventArgs.Empty);
        }


        private async void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Blank text clears and hides the suggestions and returns early, so TextChanged is not
            // raised here for empty input.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                ViewModel.Data.Clear();
                countryListView.IsVisible = false;
                return;
            }
            TextChanged?.Invoke(this, new TextChangedArgs { Text = e.NewTextValue });
            var data = PrizesHolder.Instance.PrizeNameList.Where(i =>
            {
                var condition = i.Name.ToLower().Contains(e.NewTextValue.ToLower());
                // A null or zero id means no restriction; with CatalogId 3, only names whose
                // CatalogId is 3 stay.
                if (CatalogViewModel.StaticFilter.CatalogId != null && CatalogViewModel.StaticFilter.CatalogId != 0)
                {
                    condition &= i.CatalogId == CatalogViewModel.StaticFilter.CatalogId;
                }
                if (CatalogViewModel.StaticFilter.CategoryId != null && CatalogViewModel.StaticFilter.CategoryId != 0)
                {
                    condition &= i.CategoryId == CatalogViewModel.StaticFilter.CategoryId;
                }

                return condition;
            });
            // With no matches the list is hidden, but the earlier suggestions stay in Data.
            if (data == null || data.Count() == 0)
            {
                countryListView.IsVisible = false;
            }
            else
            {
                ViewModel.Data.Clear();
                // Keeps the first five matches at most: 8 matches give indices 0 to 4, while 3
                // matches are all kept.
                var list = data.ToList().Count >= 5 ? data.ToList().GetRange(0, 5) : data.ToList();
                ViewModel.Data.AddRange(list);
                countryListView.IsVisible = true;
            }
            await scroll.ScrollToAsync(countryListView, ScrollToPosition.End, true);
        }

        private void ListView_OnItemTapped(object sender, EventArgs e)
        {
            // The tap parameter must be a PrizeSearch, or the cast throws.
            var selected = (PrizeSearch)((TappedEventArgs)e).Parameter;
            searchText.Unfocus();


            ElementSelected?.Invoke(this, new SelectedElementArgs { Id = selected.Id });

        }

        private void clean_Clicked(object sender, EventArgs e)
        {
            searchText.Text = "";
            // TextChanged is raised here with empty text because the search handler returns early
            // on blank input without raising it.
            TextChanged?.Invoke(this, new TextChangedArgs { Text = "" });
        }
    }
}
