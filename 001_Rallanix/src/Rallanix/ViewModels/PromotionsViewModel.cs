/*
 * Loads the promotion list for display. The list comes from a MonkeyCache barrel entry while that
 * entry is unexpired and non-empty; otherwise it is fetched from the customer-area service and
 * cached for one hour. Init clears the bound collection, refills it from that search and raises
 * ShowMessage when nothing came back. Selecting a promotion navigates to the detail route, passing
 * the promotion's Id in the query string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.Model;
using MonkeyCache.FileStore;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class PromotionsViewModel : BaseViewModel
    {
        private bool showMessage;

        public RangeObservableCollection<Promotion> Promotions { get; set; } =
            new RangeObservableCollection<Promotion>();

        public bool ShowMessage
        {
            get => showMessage;
            set {
                showMessage = value;
                OnPropertyChanged(nameof(ShowMessage));
            }
        }

        public ICommand ShowDetailCommand { get; }

        public static string CacheKey { get; } = "PROMOTIONS";

        public PromotionsViewModel()
        {
            ShowDetailCommand = new Command<Promotion>(async (p) => await ShowDetail(p));
        }

        public async Task Init()
        {
            Promotions.Clear();
            Promotions.AddRange(await SearchPromotions());
            ShowMessage = Promotions.Count == 0;
        }

        public async Task<List<Promotion>> SearchPromotions()
        {
            // An unexpired but empty cached list counts as a miss, so an empty result stored below
            // is fetched again on the next search instead of being served for the hour.
            if (!Barrel.Current.IsExpired(CacheKey)
                && Barrel.Current.Get<List<Promotion>>(CacheKey).Count > 0) {
                return Barrel.Current.Get<List<Promotion>>(CacheKey);
            }

            var promotions = await CallPromotionService();
            // Whatever the service returned, including an empty list after an error answer,
            // replaces the cache entry with a fresh one-hour expiry.
            Barrel.Current.Add(CacheKey, promotions, TimeSpan.FromHours(1));
            return promotions;
        }

        private async Task<List<Promotion>> CallPromotionService()
        {
            var request = new GetPromotionsOfTargetRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            request.Status = 1;

            var response = await request.Send();

            // Any answer code other than CORRECT yields an empty list, which Init turns into
            // ShowMessage being true.
            if (response.AnswerCode != ClientCode.CORRECT) {
                return new List<Promotion>();
            }

            // Promotions with no image URL, or whose URL contains "noimage", are dropped before
            // caching.
            return response.Promotions.FindAll(it => it.UrlImage != null && !it.UrlImage.Contains("noimage"));
        }

        private async Task ShowDetail(Promotion promotion)
        {
            await Shell.Current.GoToAsync($"promotion_detail?promotionId={promotion.Id}");
        }
    }
}
