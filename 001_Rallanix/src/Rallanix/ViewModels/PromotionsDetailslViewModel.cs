using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Rallanix.WSClient.Model;
using Promotion = Rallanix.WSClient.Model.Promotion;

namespace Rallanix.ViewModels
{
    /// <summary>
    /// Detail view for one promotion, resolved from the PromotionsViewModel cache.
    /// </summary>
    public class PromotionsDetailslViewModel : BaseViewModel
    {
        private Promotion _promotion;

        public Promotion Promotion
        {
            get { return _promotion; }
            set
            {
                _promotion = value;
                OnPropertyChanged("Promotion");
            }
        }

        public ICommand BackCommand { get; }

        public PromotionsDetailslViewModel()
        {
            BackCommand = new Command(async () => await Back());
        }

        /// <summary>
        /// Set from the navigation query value. long.Parse throws on a non-numeric value. If the
        /// cache holds no entry, Promotion keeps its previous value, and Find returns null when no
        /// Id matches.
        /// </summary>
        public string PromotionRequest
        {
            set
            {
                if (Barrel.Current.Exists(PromotionsViewModel.CacheKey))
                    Promotion = Barrel.Current.Get<List<Promotion>>(PromotionsViewModel.CacheKey).Find(it => it.Id == long.Parse(value));
            }
        }

        private async Task Back()
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
