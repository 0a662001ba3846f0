/*
 * Fills the reviews modal with up to four delivered prizes from the last month that still await a
 * rating. Both buttons store "ModalClosed" in Preferences, which stops MainViewModel from opening
 * this modal again. SeeMore also sets "ShowInTransit" and moves to the prize-status page under the
 * account page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rallanix.DynamicResources;
using Rallanix.Model.PrizeStatus;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.Configuration;
using Rallanix.Resx;

namespace Rallanix.ViewModels
{
    public class ModalReviewsViewModel : BaseViewModel
    {
        public ObservableCollection<ProductStatus> DeliveredPrizesList { get; set; }
        public Command CloseCommand { get; }
        public Command SeeMoreCommand { get; }
        public ModalReviewsViewModel()
        {
            DeliveredPrizesList = new ObservableCollection<ProductStatus>();
            CloseCommand = new Command(async () =>
            {
                Preferences.Set("ModalClosed", true);
                await Shell.Current.GoToAsync($"..");
            });
            SeeMoreCommand = new Command(async () =>
            {
                Preferences.Set("ModalClosed", true);
                Preferences.Set("ShowInTransit", true);
                // The account page is opened first, so prize_status is pushed on top of it.
                await Shell.Current.GoToAsync("//home/MyAccountPage");
                await Shell.Current.GoToAsync($"prize_status");
            });
        }

        /// <summary>
        /// If the answer is not CORRECT, the modal stays open with an empty list. If no prizes are
        /// returned, it closes itself.
        /// </summary>
        public async void SearchExchangePrizes()
        {
            DeliveredPrizesList.Clear();
            Block = true;
            var objRequest = new GetExchangePrizesRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                DeliverDateFrom = DateTime.Now.AddMonths(-1),
                DeliverDateTo = DateTime.Now,
                PendingReviews = 1
            };
            var response = await objRequest.Send();
            Block = false;
            if (response.AnswerCode != ClientCode.CORRECT)
                return;
            if (response.Prizes == null || response.Prizes.Count == 0)
            {
                await Shell.Current.GoToAsync($"..");
                return;
            }
            List<ProductStatus> prizeList = new List<ProductStatus>();

            foreach (var prize in response.Prizes)
            {
                // Keeps only items whose review is enabled and not yet rated (StarRate 0).
                foreach (var item in prize.PrizeList.Where(x => x.Review.UseReview && x.Review.StarRate == 0))
                {
                    ProductStatus productStatus = new ProductStatus()
                    {
                        Id = item.Prize.Id,
                        Name = item.Prize.Name,
                        ImageURL = Configuration.Configuration.Instance.URLFNET + "/" + item.Prize.PathImage,
                        Code = prize.Code,
                        Points = (int)item.Prize.Points,
                        CatalogId = item.Prize.IdCatalog,
                        Quantity = item.Quantity,
                        Date = item.ExchangeDate,
                        TrackingNumber = item.TrackingSend?.TrackingNumber != null ? item.TrackingSend.TrackingNumber : AppResources.NotAssigned,
                        Parcel = item.TrackingSend?.SendingCompany != null ? item.TrackingSend.SendingCompany : AppResources.NotAssigned,
                        MovementId = item.MovementDeliver.Id
                    };
                    prizeList.Add(productStatus);
                }
            }

            // At most the first four matching items, in response order, are shown.
            foreach (var item in prizeList.Take(4))
            {
                DeliveredPrizesList.Add(item);
            }
        }
    }
}
