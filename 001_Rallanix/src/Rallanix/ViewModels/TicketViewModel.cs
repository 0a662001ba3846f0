/*
 * Runs a ticket registration form. The user types a ticket number, picks a shop from the list that
 * Init loads, and takes a photo. The upload command then posts the form fields together with the
 * photo file. TakePhoto sets Photo, Source, PathName and FileName, and UploadImage needs all of
 * them plus a passing Validate. Block is raised while shops load and during an upload. A second
 * upload is refused while Block is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common;
using Rallanix.Configuration;
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.Rest;
using Rallanix.Model.Ticket;
using Rallanix.Views.Template;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class TicketViewModel : BaseViewModel
    {
        public BaseEntry TicketNumber { get; set; }
        public PickerEntry Branch { get; set; }
        public RangeObservableCollection<SHOP> Branches { get; set; } = new RangeObservableCollection<SHOP>();
        public ICommand TakePhotoCommand { get; }
        public ICommand UploadFileCommand { get; }

        /// <summary>
        /// Backing value for Photo. It turns true after a photo is taken and goes back to false
        /// after a successful upload.
        /// </summary>
        private bool _photo { get; set; } = false; 
        public string PathName { get; set; }

        public string FileName { get; set; }


        private ImageSource _source;
        public ImageSource Source
        {
            get => _source;
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }
        public bool Photo
        {
            get => _photo;
            set
            {
                _photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        public TicketViewModel()
        {
            TicketNumber = new NumberEntry { Label = AppResources.TicketNumber };
            Branch = new PickerEntry { Label = AppResources.TicketShop };
            TakePhotoCommand = new Command(async () => await TakePhoto());
            UploadFileCommand = new Command(async () => await UploadImage());
         }
        

        /// <summary>
        /// Replaces the shop list with the search result and keeps Block raised while the search
        /// runs. The list is cleared first, so repeated calls never stack entries.
        /// </summary>
        public async Task Init()
        {
            await Task.Delay(100);
            this.Block = true;
            await Task.Delay(300);
            Branches.Clear();
            Branches.AddRange(await ShopsHolder.Instance.SearchShopsJSON());
            this.Block = false;
        }

        private async Task TakePhoto()
        {

            // Returns without any message when photo picking is unsupported or no camera is
            // available.
            if (!CrossMedia.Current.IsPickPhotoSupported || !CrossMedia.Current.IsCameraAvailable) return;
            await CrossMedia.Current.Initialize();
            MediaFile photo;
            try
            {
                // The picture is scaled so that neither side exceeds 800 pixels.
                photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 800
                });
                
            }
            catch(MediaPermissionException)
            {
                ShowToastModal(AppResources.TicketRegistration, AppResources.CameraRequired, ToastModal.Type.WARNING); 
                return;
            }
            if (photo != null)
            {
                Photo= true;
                // PathName and FileName are assigned inside the stream factory, so they are set
                // only when the image source calls it to load the picture. FileName holds just the
                // extension, for example ".jpg".
                this.Source = ImageSource.FromStream(() =>
                {
                    
                    FileName = Path.GetExtension(photo.Path);
                    PathName = photo.Path;
                    return photo.GetStream();
                });
            }
        }

        public bool Validate()
        {
            bool valid = TicketNumber.Validate();
            valid &= Branch.Validate();
            // The checks are combined with &= rather than &&, so every field is checked in one
            // pass. A missing photo forces false and shows a warning.
            if (Photo == false)
            {
                valid &= Photo;
                ShowToastModal(AppResources.TicketRegistration, AppResources.PhotoRequired, ToastModal.Type.WARNING);
            }
            return valid;
        }

        private async Task UploadImage()
        {

            if (!Validate())
                return;
            if (Block)
                return;
            Block = true;
            try
            {
            
            FileStream fs = new FileStream(PathName, FileMode.Open, FileAccess.Read);

            var request = new Dictionary<string, string>();
            // The timestamp and six random digits are sent as plain fields. They are also hashed
            // after programId and seed, in that order, to form secret, so the secret differs on
            // each request.
            string date= string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
            request.Add("date", date);
            string random = Utilities.RandomDigits(6);
            request.Add("random", random);
            request.Add("numTicket", TicketNumber.Value);
            request.Add("idUserLogIn", CustomerProfile.Instance.Id.ToString());
            request.Add("cardUserLogIn", CustomerProfile.Instance.Card);
            request.Add("idShop", Branch.Value.GetSelectedId().ToString());
            string programId=Configuration.Configuration.Instance.CydatecPrograma.ToString();
            string seed=Configuration.Configuration.Instance.TicketSeed;
            request.Add("secret", Encrypt.CreateMD5(programId + seed + date + random));
                
            // The uploaded file name is the ticket number plus the stored extension: "12345" +
            // ".jpg" gives "12345.jpg".
            string r = await PostRequest.PostFormUrlEncoded(Configuration.Configuration.Instance.TicketDataURL , request,fs,TicketNumber.Value + FileName);
            
            // Success means the raw reply contains "code":"0". A null reply or any other code
            // shows the failure toast and keeps the entered data.
            if (r != null && r.Contains("\"code\":\"0\""))
            {
                ShowToastModal(AppResources.TicketRegistration, AppResources.TicketSuccess, ToastModal.Type.SUCCESS);
                Source = null;
                Photo = false;
                // Required is dropped while Value is cleared, then restored, so the shop field is
                // left empty but still required for the next ticket.
                Branch.Required = false; 
                Branch.Value = null;
                Branch.Required = true;
                TicketNumber.Value = null;
            }
            else 
                ShowToastModal(AppResources.TicketRegistration, AppResources.TicketFailure, ToastModal.Type.ERROR);
                


            }
            finally
            {
                // Block is lowered even when opening the file or posting throws.
                Block = false;
            }

        }



    }
}
