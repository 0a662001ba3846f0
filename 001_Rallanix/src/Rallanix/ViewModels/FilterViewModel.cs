/*
 * Edits the catalog screen's filter, which is kept in the shared CatalogViewModel.StaticFilter
 * rather than in this object. The constructor builds the three pickers and the two sort options,
 * loads catalogs from PrizesHolder, and hooks the catalog picker so a new catalog narrows the
 * category list. Init copies the stored filter into the pickers, Apply writes the picker values
 * back, and Clean empties both. SearchCatalog fills the static CatalogList from the web service,
 * not the Catalogs collection the picker shows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Configuration;
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model.Entry;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Resx;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Xamarin.Forms;
using PrizeCategory = Rallanix.Model.PrizeCatalog.PrizeCategory;

namespace Rallanix.ViewModels
{
    public class FilterViewModel : BaseNotificationChangedModel
    {
        public static List<Catalog> CatalogList { get; set; } = new List<Catalog>();

        public RangeObservableCollection<Catalog> Catalogs { get; set; } = new RangeObservableCollection<Catalog>();

        public RangeObservableCollection<PrizeCategory> Categories { get; set; } = new RangeObservableCollection<PrizeCategory>();

        public RangeObservableCollection<OrderOption> OrderList { get; set; } = new RangeObservableCollection<OrderOption>();

        public RangeObservableCollection<PrizeSearch> Data { get; } = new RangeObservableCollection<PrizeSearch>();


        public PickerEntry Catalog { get; set; }

        public PickerEntry Category { get; set; }

        public PickerEntry Order { get; set; }

        public bool? _showProminent = false;

        public bool? ShowProminent
        {
            get => _showProminent;
            set
            {
                _showProminent = value;
                OnPropertyChanged("ShowProminent");
            }
        }

        private int _listSize = 0;

        public int ListSize
        {
            get => _listSize;
            set
            {
                _listSize = value;
                OnPropertyChanged("ListSize");
            }
        }

        public ICommand ApplyCommand { get; }
        public ICommand CleanCommand { get; set; }

        public FilterViewModel()
        {
            ApplyCommand = new Command(Apply);
            CleanCommand = new Command(Clean);
            Catalog = new PickerEntry()
            {
                Label = AppResources.FilterCatalog,
                Required = false,
            };
            Category = new PickerEntry()
            {
                Label = AppResources.FilterCategory,
                Required = false,
            };
            Order = new PickerEntry()
            {
                Label = AppResources.FilterOrder,
                Required = false,
            };

            // Sort options use Id 1 for ascending and 2 for descending; Init and Apply translate
            // these ids to and from the "asc"/"desc" strings stored in StaticFilter.
            OrderList.Add(new OrderOption()
            {
                Id = 1,
                Name = AppResources.FilterAsc
            });
            OrderList.Add(new OrderOption()
            {
                Id = 2,
                Name = AppResources.FilterDesc
            });
            // Only the catalog picker is hooked: picking a catalog rebuilds Categories, while
            // category and order choices have no effect until Apply.
            Catalog.ElementChanged += (e, p) => ChangeCatalog();
            Catalogs.AddRange(PrizesHolder.Instance.Catalogs);
        }

        /// <summary>
        /// Call after construction to show the filter already in effect. Categories is first reset
        /// to the full list so a stored CategoryId can be found even when no catalog is stored; a
        /// stored id with no match leaves that picker null through FirstOrDefault.
        /// </summary>
        public void Init()
        {
            FillCategories();
            if (CatalogViewModel.StaticFilter.CatalogId != null)
            {
                Catalog.Value = Catalogs.Where(it => it.Id == CatalogViewModel.StaticFilter.CatalogId).FirstOrDefault();
            }
            if (CatalogViewModel.StaticFilter.CategoryId != null)
            {
                Category.Value = Categories.Where(it => it.Id == CatalogViewModel.StaticFilter.CategoryId).FirstOrDefault();
            }
            if (CatalogViewModel.StaticFilter.Order != null)
            {
                Order.Value = OrderList.Where(it => it.Id == (CatalogViewModel.StaticFilter.Order == "asc" ? 1 : 2)).FirstOrDefault();
            }
            if(CatalogViewModel.StaticFilter.ShowProminent!=null)
            {
                ShowProminent = CatalogViewModel.StaticFilter.ShowProminent;
            }
        }

        /// <summary>
        /// Gets the customer's catalogs with a customer-area session token and changes nothing when
        /// the answer code is not CORRECT. On success an "all" entry with Id 0 goes first, and the
        /// catalog matching the configured DirectPrizeCatalogID is dropped before the rest are
        /// appended to CatalogList.
        /// </summary>
        public async Task SearchCatalog()
        {
            var req = new GetCatalogsByCustomerRQ();
            req.Session = await TokenResource.Instance.CustomerArea();
            GetCatalogsByCustomerRP responseCatalog = await req.Send();
            if (responseCatalog.AnswerCode != ClientCode.CORRECT)
                return;
            var allValue = new Catalog()
            {
                Id = 0,
                Description = "Todas"
            };
            responseCatalog.Catalogs.Insert(0, allValue);
            CatalogList.AddRange(responseCatalog.Catalogs.FindAll(it => it.Id != Configuration.Configuration.Instance.DirectPrizeCatalogID));

        }

        /// <summary>
        /// A cleared picker leaves the category list as it was. Id 0, the "all" entry, keeps every
        /// category whose CatalogId is not -1; any other id keeps only that catalog's categories,
        /// e.g. catalog 7 keeps those with CatalogId 7.
        /// </summary>
        void ChangeCatalog()
        {
            if (Catalog.Value == null)
                return;
            Categories.Clear();
            Categories.AddRange(PrizesHolder.Instance.CategoryList.FindAll(it =>
            (Catalog.Value.GetSelectedId() == 0) ? it.CatalogId != -1 : it.CatalogId == Catalog.Value.GetSelectedId()));

        }

        void FillCategories()
        {
            Categories.Clear();
            Categories.AddRange(PrizesHolder.Instance.CategoryList);
        }


        /// <summary>
        /// An empty catalog or category picker stores null, while an empty order picker leaves the
        /// stored order unchanged. Option 1 stores "asc" and any other option "desc".
        /// </summary>
        void Apply()
        {
            CatalogViewModel.StaticFilter.CatalogId = Catalog.Value?.GetSelectedId();
            CatalogViewModel.StaticFilter.CategoryId = Category.Value?.GetSelectedId();
            if (Order.Value != null)
                CatalogViewModel.StaticFilter.Order = Order.Value?.GetSelectedId() == 1 ? "asc" : "desc";
            CatalogViewModel.StaticFilter.ShowProminent = ShowProminent != null ? ShowProminent : null;
        }

        /// <summary>
        /// Also clears the catalog screen's search text through CatalogViewModel.Current, so that
        /// instance must exist when this runs.
        /// </summary>
        void Clean()
        {

            Catalog.Value = null;
            Category.Value = null;
            Order.Value = null;
            CatalogViewModel.StaticFilter.CatalogId = null;
            CatalogViewModel.StaticFilter.CategoryId = null;
            CatalogViewModel.StaticFilter.Order = null;
            CatalogViewModel.StaticFilter.ShowProminent = null;
            CatalogViewModel.Current.SearchText = "";
        }

        /// <summary>
        /// Lets a sort choice sit in a PickerEntry: the picker shows Name and GetSelectedId returns
        /// the Id that Init and Apply compare.
        /// </summary>
        public class OrderOption : Model.Entry.IPickerObjectSelected
        {
            public int Id { get; set; }
            public string Name { get; set; }

            public string PickerDescription => Name;

            public long GetSelectedId()
            {
                return Id;
            }

            public string GetSelectedCode()
            {
                return string.Empty;
            }

        }
    }
}
