/*
 * Shows one news entry. The Shell query value sets NewsRequest, which picks the entry from the
 * list NewsViewModel cached, and NotifyRead tells the customer-area service the entry was read.
 * BackCommand pops the page.
 */
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using MonkeyCache.FileStore;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class NewsDetailViewModel : BaseViewModel
    {
        private NewEntry _news;
        public NewEntry News
        {
            get => _news; 
            set
            {
                _news = value;
                OnPropertyChanged("News");
            }
        }
        public ICommand BackCommand { get; }

        public NewsDetailViewModel()
        {
            BackCommand = new Command(async () => await Back());
        }

        /// <summary>
        /// Set from the navigation query value newsId. long.Parse throws on a non-numeric value. If
        /// the cache holds no entry, News keeps its previous value, which may be null.
        /// </summary>
        public string NewsRequest
        {
            set
            {
                // "NEWS" is the same key NewsViewModel stores its fetched list under, so this only
                // finds entries that list has already loaded.
                if (Barrel.Current.Exists("NEWS"))
                    News = Barrel.Current.Get<List<NewEntry>>("NEWS").Find(it => it.Id == long.Parse(value));
            }
        }

        /// <summary>
        /// News must be set first, since the request carries News.Id; the response is awaited but
        /// not inspected.
        /// </summary>
        public async Task NotifyRead()
        {
            Rallanix.WSClient.CustomerArea.Request.ReadNewsRQ request = new Rallanix.WSClient.CustomerArea.Request.ReadNewsRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                IdNews = News.Id
            };
            await request.Send();
        }

        private async Task Back()
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
