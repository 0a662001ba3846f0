/*
 * Loads the customer's prize catalogs, categories and prizes into the shared
 * PrizesHolder.Instance. SearchCategories drives the flow: it sets IsSearching, refreshes
 * Catalogs, fetches the category list, then pages through prizes with SearchPrizes. SearchPrizes
 * converts each page, fills PrizesComplete and PrizeNameList, and builds CategoryList through
 * AddToCategories. Each set of IsSearching fires StatusChanged so listeners can follow the load.
 * PrizesComplete, PrizeNameList and CategoryList are only appended to in this class, so a second
 * SearchCategories adds to what the first left.
 */
using bravovan.Model;
using Rallanix.Common;
using Rallanix.DynamicResources;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Catalog = Rallanix.WSClient.Model.Catalog;
using Rallanix.Common.Converters;
using Rallanix.Extensions;
using System.Threading.Tasks;

namespace Rallanix.Model.PrizeCatalog
{
    public class PrizesHolder
    {

        public static PrizesHolder Instance { get; } = new PrizesHolder();
        private PrizesHolder() { }
        private bool _isSearching = false;
        public bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                // The new value is stored before subscribers are notified, so a handler reading
                // IsSearching during the event sees it.
                _isSearching = value;
                // Fires on every set, even when the value is unchanged, and passes null event
                // args.
                _statusChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// _statusChanged holds the live subscribers, and delegates mirrors them so RemoveAllEvents
        /// can unsubscribe each one without the subscribers' own references.
        /// </summary>
        private event EventHandler _statusChanged;
        private List<EventHandler> delegates = new List<EventHandler>();
        public event EventHandler StatusChanged
        {
            add
            {
                _statusChanged += value;
                delegates.Add(value);
            }
            remove
            {
                _statusChanged -= value;
                delegates.Remove(value);
            }
        }

        public void RemoveAllEvents()
        {
            foreach (EventHandler handler in delegates)
            {
                _statusChanged -= handler;
            }
            // Afterwards the event has no subscribers tracked here, and the tracking list is
            // empty.
            delegates.Clear();
        }

        public List<Prize> PrizesComplete { get; set; } = new List<Prize>();
        public List<PrizeCategory> CategoryList { get; set; } = new List<PrizeCategory>();
        public List<Rallanix.WSClient.Model.Catalog> CatalogList { get; set; } = new List<Catalog>();
        public RangeObservableCollection<Rallanix.WSClient.Model.Catalog> Catalogs { get; set; } = new RangeObservableCollection<Catalog>();
        public List<PrizeSearch> PrizeNameList = new List<PrizeSearch>();

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions. Completion is
        /// visible only through IsSearching and StatusChanged.
        /// </summary>
        public async void SearchCategories()
        {
            IsSearching = true;
            // Catalogs is refreshed before categories are requested. A failed catalog call leaves
            // Catalogs empty but does not stop the category search.
            await SearchCatalog();
            // Requests up to 300 categories in a single page, ordered by PRIZE_CATEGORY_ID; no
            // further pages are fetched.
            GetPrizesCategoriesRQ categoriesRQ = new GetPrizesCategoriesRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                Pagination = new Pagination()
                {
                    InitLimit = 0,
                    RowCount = 300,
                    Orders = new List<Order> { new Order { ColumnName = "PRIZE_CATEGORY_ID", Criterial = true } }
                }
            };
            GetPrizesCategoriesRP responseCategory = await categoriesRQ.Send();
            if (responseCategory.AnswerCode != ClientCode.CORRECT)
            {
                // A failed category call ends the search here, before any prizes are loaded.
                IsSearching = false;
                return;
            }

            await SearchPrizes(responseCategory.CategoryList);
        }

        public async Task SearchCatalog()
        {
            // Cleared before the request, so a failed call leaves the collection empty.
            Catalogs.Clear();
            GetCatalogsByCustomerRQ catalogsRQ = new GetCatalogsByCustomerRQ
            {
                Session = await TokenResource.Instance.CustomerArea()
            };
            GetCatalogsByCustomerRP responseCatalog = await catalogsRQ.Send();
            if (responseCatalog.AnswerCode != ClientCode.CORRECT)
            {
                return;
            }
            Catalog allValue = new Catalog
            {
                Id = 0,
                Description = "Todas"
            };
            // Example: the service returns catalogs 4 and 9, and 9 is DirectPrizeCatalogID.
            // Catalogs becomes "Todas" (Id 0), then 4.
            responseCatalog.Catalogs.Insert(0, allValue);
            Catalogs.AddRange(responseCatalog.Catalogs.FindAll(it => it.Id != Configuration.Configuration.Instance.DirectPrizeCatalogID));
        }

        /// <summary>
        /// Fetches prizes 100 at a time until initLimit reaches the RecordsTotal reported by the
        /// service. Example: RecordsTotal 250 gives requests at 0, 100 and 200, then initLimit 300
        /// ends the loop.
        /// </summary>
        private async Task SearchPrizes(List<Rallanix.WSClient.Model.PrizeCategory> prizeCategories)
        {
            int initLimit = 0;
            int recordsTotal = 0;
            do
            {
                GetPrizesByCustomerRQ rq = new GetPrizesByCustomerRQ
                {
                    Session = await TokenResource.Instance.CustomerArea(),
                    Pagination = new Pagination()
                    {
                        InitLimit = initLimit,
                        RowCount = 100
                    }
                };
                GetPrizesByCustomerRP response = await rq.Send();
                // A failed call or an empty page ends paging. The empty check looks at the raw
                // page, before the stock and enabled filter.
                if (response.AnswerCode != ClientCode.CORRECT || response.PrizeList.Count <= 0)
                {
                    IsSearching = false;
                    break;
                }
                else
                {
                    // Read with .Value, so RecordsTotal must be present on every successful page;
                    // a null here throws InvalidOperationException.
                    recordsTotal = response.Pagination.RecordsTotal.Value;
                    initLimit += 100;
                    List<Prize> template = PrizeRequetToModel(response.PrizeList);
                    // Prizes from the DirectPrizeCatalogID catalog are left out of both
                    // PrizesComplete and PrizeNameList.
                    PrizesComplete.AddRange(template.FindAll(it => it.CatalogId != Configuration.Configuration.Instance.DirectPrizeCatalogID));
                    PrizeNameList.AddRange(template
                        .FindAll(it => it.CatalogId != Configuration.Configuration.Instance.DirectPrizeCatalogID)
                        .Select(it => new PrizeSearch
                        {
                            Id = it.Id,
                            Name = it.Name,
                            CatalogId = it.CatalogId,
                            CategoryId = it.CategoryId
                        }).ToList());
                    // Receives the whole converted page, before the catalog filter applied to the
                    // two lists above.
                    AddToCategories(prizeCategories, template);
                    // Set after each page, so StatusChanged fires once per page and IsSearching
                    // reads false while later pages are still loading.
                    IsSearching = false;
                }

            } while (initLimit < recordsTotal);

        }

        /// <summary>
        /// Adds one CategoryList entry for each server category that has prizes on this page and is
        /// not yet listed. Example: prizes in categories 3, 3 and 7 with server categories 3, 5 and
        /// 7 add 3 and 7; 5 can still be added from a later page.
        /// </summary>
        private void AddToCategories(List<Rallanix.WSClient.Model.PrizeCategory> prizeCategories, List<Prize> prizes)
        {
            List<List<Prize>> listAgrup = prizes.GroupBy(u => u.CategoryId)
                .Select(grp => grp.ToList())
                .ToList();
            foreach (Rallanix.WSClient.Model.PrizeCategory category in prizeCategories)
            {
                List<Prize> index = listAgrup.Find(it => it.Count > 0 ? it[0].CategoryId == category.Id : false);
                if (index == null)
                    continue;
                if (CategoryList.Any(it => it.Id == index[0].CategoryId))
                {
                    continue;
                }
                // CatalogId comes from the first prize in the group, and a null or empty ImageFile
                // falls back to "icons_category".
                PrizeCategory c = new PrizeCategory
                {
                    CatalogId = index[0].CatalogId,
                    Id = index[0].CategoryId,
                    Description = category.Description,
                    ImageFile = (category.ImageFile != null && category.ImageFile != "") ?
                                category.ImageFile : "icons_category"
                };
                CategoryList.Add(c);
            }

        }

        public List<Prize> PrizeRequetToModel(List<PrizeCustomer> prizeCustomerList)
        {
            // Keeps only prizes with Stock above 0 and Flags.Enabled set, then maps each through
            // Converters.PrizeCustomerToPrizeModel. A page can shrink this way: 100 raw prizes
            // with 12 out of stock give 88.
            List<Prize> prizes = prizeCustomerList.FindAll(it => it.Stock > 0 && it.Flags.Enabled)
                .ConvertAll(Converters.PrizeCustomerToPrizeModel);
            return prizes;
        }

    }

    /// <summary>
    /// A light copy of a prize's ids and name, built in SearchPrizes for PrizeNameList.
    /// </summary>
    public class PrizeSearch
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CatalogId { get; set; }
        public long CategoryId { get; set; }

    }
}
