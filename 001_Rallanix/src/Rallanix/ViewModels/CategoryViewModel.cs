/*
 * Lets the user pick a catalog and then a prize category, and passes that choice to the shared
 * CatalogViewModel. Picking a catalog narrows Categories from PrizesHolder's category list and
 * writes the catalog id into the static filter. Picking a category resets that filter, sets the
 * category and catalog ids, and navigates to the prize list.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Extensions;
using Rallanix.Model.Entry;
using Rallanix.Model.PrizeCatalog;
using Rallanix.WSClient.Model;
using Xamarin.Forms;
using PrizeCategory = Rallanix.Model.PrizeCatalog.PrizeCategory;

namespace Rallanix.ViewModels
{
    public class CategoryViewModel : BaseViewModel
    {
        public PickerEntry Catalog { get; set; }
        public static Catalog CatalogSelected { get; set; }
        public ICommand ApplyFilter { get; }
        public RangeObservableCollection<Catalog> Catalogs { get; set; } = new RangeObservableCollection<Catalog>();
        public RangeObservableCollection<PrizeCategory> Categories { get; set; } = new RangeObservableCollection<PrizeCategory>();

        public CategoryViewModel()
        {
            // If prizes are still loading, earlier PrizesHolder handlers are dropped and Block
            // stays set until the next StatusChanged.
            if (PrizesHolder.Instance.IsSearching)
            {
                PrizesHolder.Instance.RemoveAllEvents();
                Block = true;
                PrizesHolder.Instance.StatusChanged += (e, s) => Block = false;
            }
            Catalogs = PrizesHolder.Instance.Catalogs;

            ApplyFilter = new Command<PrizeCategory>(async (PrizeCategory c) => await FilterAndShowPrize(c));
            Catalog = new PickerEntry { Label = "Elige el catálogo", Required = false };
            Catalog.ElementChanged += (sender, e) => ChangeState();
            Catalog.Value = null;
        }
        public void Init()
        {
            Categories.Clear();
            Categories.AddRange(PrizesHolder.Instance.CategoryList);
        }

        private void ChangeState()
        {
            // A null value means nothing is chosen, so the current category list stays as it is.
            if (Catalog.Value == null) return;
            Categories.Clear();
            CatalogSelected = (Catalog)(object)Catalog.Value;
            CatalogViewModel.StaticFilter.CatalogId = Catalog.Value.GetSelectedId();
            // A selected id of 0 keeps every category; any other id keeps only that catalog's
            // categories.
            Categories.AddRange(PrizesHolder.Instance.CategoryList.FindAll(it => Catalog.Value.GetSelectedId() == 0 || it.CatalogId == Catalog.Value.GetSelectedId()));
        }

        private async Task FilterAndShowPrize(PrizeCategory prizeCategory)
        {
            // Clean wipes the catalog id that ChangeState set, so the id is read again from the
            // picker below. The search text left on the catalog screen is cleared as well.
            CatalogViewModel.StaticFilter.Clean();
            CatalogViewModel.Current.SearchText = null;
            CatalogViewModel.StaticFilter.CategoryId = prizeCategory.Id;
            if (Catalog.Value != null) CatalogViewModel.StaticFilter.CatalogId = Catalog.Value.GetSelectedId();
            // Block stays set while navigation is awaited.
            Block = true;
            await Shell.Current.GoToAsync("catalog_prize");
            Block = false;
        }

    }
}
