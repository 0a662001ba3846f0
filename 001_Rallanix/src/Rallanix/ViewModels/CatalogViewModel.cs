/*
 * Keeps the prize list shown on the catalog screen, built from the full prize list in
 * PrizesHolder. UpdateFilter narrows that list by search words and the shared StaticFilter into
 * FilteredPrizes. ApplyFilter then shows the first 20 of those in Prizes, and each ItemsTreshold
 * call appends the next slice of up to 20, with CurrentPage tracking how far it has got. One
 * shared instance is used, and other view models write StaticFilter and SearchText before
 * navigating here. Block holds off paging and adding to the cart while a load is pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common;
using Rallanix.Extensions;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class CatalogViewModel : BaseViewModel
    {
        #region Initialization

        /// <summary>
        /// Single shared instance; the constructor is private, so other view models such as
        /// CategoryViewModel reach this object through this property.
        /// </summary>
        public static CatalogViewModel Current { get; } = new CatalogViewModel();
        public ObservableCollection<Prize> Prizes { get; set; } = new ObservableCollection<Prize>();
        public List<Prize> FilteredPrizes { get; set; } = new List<Prize>();
        public static Filter StaticFilter { get; set; } = new Filter();
        /// <summary>
        /// Index in FilteredPrizes where the next page starts, which equals how many items are
        /// already in Prizes. It starts at 20 because ApplyFilter shows the first 20.
        /// </summary>
        private int CurrentPage { get; set; } = 20;
        /// <summary>
        /// Criteria shared through StaticFilter; a null field puts no restriction on that property.
        /// </summary>
        public class Filter
        {
            public long? CatalogId { get; set; }
            public long? CategoryId { get; set; }
            public string Order { get; set; }
            public bool? ShowProminent { get; set; }
            public bool Change { get; set; } = false;
            /// <summary>
            /// True only when Change has been set and at least one criterion is present.
            /// UpdateFilter sets Change back to false after each run.
            /// </summary>
            public bool Changed()
            {
                return Change && (CatalogId != null || CategoryId != null || Order != null || ShowProminent != null);
            }
            public void Clean()
            {
                CatalogId = null;
                CategoryId = null;
                Order = null;
                ShowProminent = null;
                Change = false;
            }
        }

        /// <summary>
        /// Set to 1 each time the filter is recomputed, and to -1 once ItemsTreshold finds no items
        /// left to load.
        /// </summary>
        public int ItemTresholdTrans { get { return itemTresholdTrans; } set { itemTresholdTrans = value; OnPropertyChanged("ItemTresholdTrans"); } }
        private int itemTresholdTrans;


        public ICommand ItemTresholdCommand { get; }

        public bool ShowReturn { get; } = false;

        public bool IsRefreshing { get { return isRefreshing; } set { isRefreshing = value; OnPropertyChanged("IsRefreshing"); } }
        private bool isRefreshing;
        public bool ShowMessage { get { return showMessage; } set { showMessage = value; OnPropertyChanged("ShowMessage"); } }
        private bool showMessage;

        public string SearchText { get { return _searchText; } set { _searchText = value; OnPropertyChanged("SearchText"); } }
        private string _searchText;
        public short TableNumColumns { get; set; }
        public ICommand ShowDetailCommand { get; }
        public ICommand ShowFilterCommand { get; }

        public ICommand AddToCartCommand { get; }

        public ICommand ReloadCommand { get; }

        private static bool Adding { get; set; } = false;

        private CatalogViewModel()
        {
            ShowDetailCommand = new Command<Prize>(async (Prize prize) => await ShowDetail(prize));
            AddToCartCommand = new Command<Prize>((Prize prize) => AddToCart(prize), (Prize p) => !Block);
            ShowFilterCommand = new Command(async () => await ShowFilter());
            ItemTresholdCommand = new Command(ItemsTreshold);

            // Small devices show two columns, others four.
            TableNumColumns = Utilities.IsSmallDevice() ? (short)2 : (short)4;

            // While PrizesHolder is still loading, earlier handlers are dropped and Block keeps
            // AddToCartCommand from running. The first StatusChanged then runs the full
            // ApplyFilter and clears Block; later events only recompute FilteredPrizes.
            if (PrizesHolder.Instance.IsSearching)
            {
                PrizesHolder.Instance.RemoveAllEvents();
                Block = true;
                PrizesHolder.Instance.StatusChanged += (e, s) => { if (Block) { ApplyFilter(); Block = false; } else { UpdateFilter(); } };
            }
            else
            {
                PrizesHolder.Instance.StatusChanged += (e, s) => { UpdateFilter(); };
            }
        }

        #endregion Initialization


        #region Method

        private async Task ShowDetail(Prize prize)
        {
            await Shell.Current.GoToAsync("prize_detail?prizeId=" + prize.Id);
        }

        private void AddToCart(Prize prize)
        {
            if (Adding || !prize.CanReedem) return;
            PrizeCart pc = new PrizeCart { Prize = prize, Quantity = 1 };
            Cart.Current.Add(pc);
            ShowToastModal(Resx.AppResources.WellDone, Resx.AppResources.AddedToCart, Views.Template.ToastModal.Type.SUCCESS);
            // Assigning a clone through the indexer makes the ObservableCollection report a
            // replacement, so the bound item is redrawn.
            int index = Prizes.IndexOf(prize);
            Prizes[index] = (Prize)prize.Clone();
            // Items around it are re-cloned too: 5 on each side on small devices, 12 otherwise,
            // with end exclusive and clamped to the list. For index 3 on a small device, start is
            // -2 and is clamped to 0, and end is 8, so items 0 to 7 are replaced.
            int start = index - (Utilities.IsSmallDevice() ? 5 : 12);
            start = start > 0 ? start : 0;
            int end = index + (Utilities.IsSmallDevice() ? 5 : 12);
            end = end <= Prizes.Count ? end : Prizes.Count;
            for (int i = start; i < end; i++)
            {
                Prizes[i] = (Prize)Prizes[i].Clone();
            };
        }

        public void Init()
        {
            ApplyFilter();
        }

        private async Task ShowFilter()
        {
            await Shell.Current.Navigation.PushModalAsync(new FilterPage(), true);

        }

        public void ApplyFilter()
        {
            // Restarts paging so that the next ItemsTreshold call reads from index 20.
            CurrentPage = 20;
            UpdateFilter();
            // Prizes is replaced on the main thread with at most the first 20 filtered items.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Prizes.Clear();
                Prizes.AddRange(FilteredPrizes.Take(20));
            });
            // Read from the filtered list, as the queued Clear and AddRange may not have run yet.
            ShowMessage = FilteredPrizes.Count == 0;
        }

        private void UpdateFilter()
        {
            ItemTresholdTrans = 1;
            // Starts from the full prize list in PrizesHolder. FindAll and ToList build new lists,
            // so the sort below never reorders the holder's list.
            List<Prize> target = PrizesHolder.Instance.PrizesComplete;
            // Each space-separated word must appear in the name, ignoring case: "red cup" matches
            // "Cup Red Large" but not "Red Plate".
            if (SearchText != null)
            {
                target = target.FindAll(delegate (Prize it)
                {
                    bool match = true;
                    foreach (string substr in SearchText.Split(' '))
                    {
                        match &= it.Name.ToUpper().Contains(substr.ToUpper());
                    }
                    return match;

                });

            }
            // A CatalogId of 0 is treated like null and keeps every catalog, the same way
            // CategoryViewModel treats a selected id of 0.
            target = target.Where(it => (StaticFilter.CatalogId == null || StaticFilter.CatalogId == 0 || it.CatalogId == StaticFilter.CatalogId)
                                        && (StaticFilter.ShowProminent == null || it.Outstanding == StaticFilter.ShowProminent)
                                        && (StaticFilter.CategoryId == null || it.CategoryId == StaticFilter.CategoryId)).ToList();
            // Only "asc" and "desc" sort by name; any other value keeps the source order.
            if (StaticFilter.Order != null)
            {
                if (StaticFilter.Order == "asc")
                {
                    target.Sort(delegate (Prize a, Prize b)
                    {
                        return a.Name.CompareTo(b.Name);
                    });

                }
                else if (StaticFilter.Order == "desc")
                {
                    target.Sort(delegate (Prize a, Prize b)
                    {
                        return b.Name.CompareTo(a.Name);
                    });
                }
            }
            FilteredPrizes.Clear();
            FilteredPrizes.AddRange(target);
            // Clearing Change makes Filter.Changed return false until a caller sets it again.
            StaticFilter.Change = false;
        }

        private void ItemsTreshold()
        {
            // Once CurrentPage is past the end of FilteredPrizes, nothing is added and
            // ItemTresholdTrans becomes -1.
            if (FilteredPrizes.Count - CurrentPage < 0)
            {
                ItemTresholdTrans = -1;
            }
            else
            {
                if (Block) return;
                Block = true;
                // Takes 20 items when at least 20 remain, otherwise the remainder. With 45
                // filtered items, calls add 20 items from index 20, then 5 from index 40. The next
                // call, with CurrentPage at 60, sets -1. If the count equals CurrentPage exactly,
                // zero items are added and CurrentPage still advances.
                Prizes.AddRange(FilteredPrizes.GetRange(CurrentPage, (FilteredPrizes.Count - CurrentPage) / 20 > 0 ? 20 : (FilteredPrizes.Count - CurrentPage) % 20));
                CurrentPage += 20;
                Block = false;
            }
        }
        #endregion Method

    }
}
