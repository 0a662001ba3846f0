/*
 * Loads the news list for display: Init replaces the bound collection with the result of
 * SearchNews and shows an empty-state message when nothing came back. SearchNews serves the list
 * from the MonkeyCache barrel under the NEWS key while it is unexpired and non-empty. Otherwise it
 * calls the customer-area service and caches the result for one hour. Selecting an entry navigates
 * to the detail route with its Id, where NewsDetailViewModel reads the same cached list.
 */
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using MonkeyCache.FileStore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {
        private bool showMessage;

        public bool ShowMessage
        {
            get { return showMessage; }
            set 
            { 
                showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }


        public RangeObservableCollection<NewEntry> News { get; set; } = new RangeObservableCollection<NewEntry>();
        public ICommand ShowDetailCommand { get; }

        private static string CacheKey { get; } = "NEWS";

        public NewsViewModel()
        {
            ShowDetailCommand = new Command<NewEntry>(async (NewEntry n) => await ShowDetail(n));
        }

        public async Task Init()
        {
            // Cleared before AddRange so that a repeated Init shows one copy of the list rather
            // than appending a second.
            News.Clear();
            News.AddRange(await SearchNews());
            ShowMessage = News.Count == 0;
        }

        public async Task<List<Rallanix.Model.NewEntry>> SearchNews()
        {
            // An empty cached list counts as a miss; because a failed service call caches an empty
            // list, the next call retries the service instead of keeping that empty result for the
            // full hour.
            if (!Barrel.Current.IsExpired(CacheKey) && Barrel.Current.Get<List<NewEntry>>(CacheKey).Count > 0)
            {
                return Barrel.Current.Get<List<NewEntry>>(CacheKey);
            }
            List<Rallanix.Model.NewEntry> news = await CallNewsService();
            Barrel.Current.Add(CacheKey, news, TimeSpan.FromHours(1));
            return news;
        }

        private async Task ShowDetail(NewEntry entry)
        {
            // The newsId value is the one NewsDetailViewModel.NewsRequest parses to find the entry
            // in the cached list.
            await Shell.Current.GoToAsync($"news_detail?newsId={entry.Id}");
        }

        private async Task<List<Rallanix.Model.NewEntry>> CallNewsService()
        {
            // Requests 20 rows starting at offset 0, ordered by NEWS_VIEW_DATE; no later page is
            // requested anywhere in this class.
            bravovan.CustomerArea.Request.GetNewsRQ request = new bravovan.CustomerArea.Request.GetNewsRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                Pagination = new bravovan.Model.Pagination
                {
                    InitLimit = 0,
                    RowCount = 20,
                    Orders = new List<bravovan.Model.Order>(){
                        new bravovan.Model.Order{
                            ColumnName = "NEWS_VIEW_DATE",
                            Criterial = true
                        }
                    }
                }
            };
            bravovan.CustomerArea.Response.GetNewsRP response = await request.Send();
            // On a non-CORRECT answer the server message is shown as an error toast and an empty
            // list is returned, which Init turns into the empty-state message.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(Resx.AppResources.News, response.Message, Views.Template.ToastModal.Type.ERROR);
                return new List<NewEntry>();
            }
            List<NewEntry> NewsList = new List<NewEntry>();

            foreach (Rallanix.WSClient.Model.News n in response.News)
            {
                NewsList.Add(new NewEntry
                {
                    Id = n.Id,
                    Title = n.Title,
                    LongDescription = n.FullText,
                    ShortDescription = n.SummaryText,
                    ImageURL = n.Image,
                    Date = n.IssuedDate
                });
            }           
            return NewsList;
        }        
    }
    
}
