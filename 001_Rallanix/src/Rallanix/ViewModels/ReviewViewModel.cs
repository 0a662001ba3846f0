/*
 * Collects a one-to-five star rating for a prize and submits it to the customer-area service. The
 * constructor wires the commands and reads the prize from the "ProductStatus" preference as JSON.
 * It then fills five unselected stars. Choosing a star marks it and every lower star as selected
 * and hides the warning message. Send posts a WriteReviewPrizesRQ while Block is raised, then
 * either navigates to review_success or shows an error toast. With no star chosen, Send only shows
 * the warning.
 */
using Rallanix.DynamicResources;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.PrizeStatus;
using Rallanix.Session;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.Views.Template;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Rallanix.ViewModels
{
    public class ReviewViewModel : BaseViewModel
    {
        #region Constructor

        public ReviewViewModel()
        {
            CloseCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            SendCommand = new Command(Send);
            StarList = new ObservableCollection<Star>();
            // The prize is read once, here, so later changes to this preference are not seen by
            // this instance.
            var productStatusString = Preferences.Get("ProductStatus", string.Empty);
            Prize = JsonConvert.DeserializeObject<ProductStatus>(productStatusString);
            Comment = new BaseEntry()
            {
                Required = false,
                Label = "Dejar comentario"
            };

            GetStar();
        }

        #endregion Constructor

        #region Properties

        private ProductStatus prize;

        public ProductStatus Prize
        {
            get => prize;
            set {
                prize = value;
                OnPropertyChanged(nameof(Prize));
            }
        }

        public BaseEntry Comment { get; set; }

        public ObservableCollection<Star> StarList { get; set; }

        private Star starSelected;

        public Star StarSelected
        {
            get { return starSelected; }
            set {
                starSelected = value;
                OnPropertyChanged(nameof(StarSelected));

                // Example: choosing the star with Id 3 marks stars 1 to 3 selected and leaves
                // stars 4 and 5 unselected.
                FillStars(value.Id);
                // Picking any star clears the "no rating" warning that Send raises.
                ShowMessage = false;
            }
        }

        private string review;

        public string Review
        {
            get { return review; }
            set {
                review = value;
                OnPropertyChanged(nameof(Review));
            }
        }

        private bool showMessage;

        public bool ShowMessage
        {
            get => showMessage;
            set {
                showMessage = value;
                OnPropertyChanged(nameof(ShowMessage));
            }
        }

        #endregion Properties

        #region Command

        public Command CloseCommand { get; }

        public Command SendCommand { get; }

        #endregion Command

        #region Methods

        private void GetStar()
        {
            // The Ids 1 to 5 are the StarRate values sent to the service, so their order and
            // values matter. Only the two end stars carry a label.
            StarList.Add(new Star { Id = 1, Name = "No me gustó", IsSelected = false });
            StarList.Add(new Star { Id = 2, Name = string.Empty, IsSelected = false});
            StarList.Add(new Star { Id = 3, Name = string.Empty, IsSelected = false});
            StarList.Add(new Star { Id = 4, Name = string.Empty, IsSelected = false});
            StarList.Add(new Star { Id = 5, Name = "Me encantó", IsSelected = false});
        }

        private void FillStars(int idSelected)
        {
            foreach (var item in StarList)
            {
                // Comparing against each Id gives a filled run from the first star up to the
                // chosen one, rather than marking a single star.
                item.IsSelected = idSelected >= item.Id;
            }
        }

        private async void Send()
        {
            if (StarSelected != null)
            {
                // Block is raised before the first await, so the token fetch and the request both
                // run under it.
                Block = true;
                var request = new WriteReviewPrizesRQ
                {
                    Session = await TokenResource.Instance.CustomerArea(),
                    MovementId = Prize.MovementId,
                    PrizeList = new List<ReviewPrize>
                    {
                        new ReviewPrize
                        {
                            // All prize identifiers come from the deserialized Prize, so Prize
                            // must be non-null here.
                            PrizeId = Prize.Id,
                            CatalogId = Prize.CatalogId,
                            PrizeCode = Prize.Code,
                            Review = Review,
                            StarRate = StarSelected.Id,
                            DateWriteReview = DateTime.Now
                        }
                    }
                };
                var writeReviewPrizes = await request.Send();
                // Block is cleared before the answer code is checked, so both the error path and
                // the success path leave the screen unblocked.
                Block = false;
                if (writeReviewPrizes.AnswerCode != ClientCode.CORRECT)
                {
                    // The toast shows the service's own message text.
                    ShowToastModal("Error", writeReviewPrizes.Message, Views.Template.ToastModal.Type.ERROR);
                    return;
                }
                await Shell.Current.GoToAsync($"review_success");
            }
            else
            {
                ShowMessage = true;
            }            
        }

        #endregion Methods
    }

    /// <summary>
    /// One selectable star in the rating row. IsSelected raises a change notification so the view
    /// can redraw the star as filled or empty whenever FillStars runs.
    /// </summary>
    public class Star : BaseNotificationChangedModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
