/*
 * Collects a purchase ticket and sends it, with a photo of the ticket, to a ticket-registration
 * endpoint as a multipart form. Init loads the shop and product lists from JSON endpoints. The
 * product URL depends on the customer's category. TakePhoto records the image path, AddProduct
 * builds the product list, and a global remove event can take items out again. UploadImage
 * validates everything, posts it under Block and resets the form after a successful reply.
 */
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;
using bravovan.Model;
using Rallanix.Configuration;
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model.Entry;
using Rallanix.Model.Profile;
using Rallanix.Model.Ticket;
using Rallanix.Resx;
using Rallanix.Rest;
using Rallanix.Views.Template;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    using Poll = Rallanix.WSClient.Model.Poll;

    public class TicketSellerViewModel : BaseViewModel
    {
        // Admin
        public RangeObservableCollection<SHOP> Branches { get; set; } = new RangeObservableCollection<SHOP>();
        public RangeObservableCollection<PRODUCT> Products { get; set; } = new RangeObservableCollection<PRODUCT>();
        /// <summary>
        /// Items are added by AddProduct and removed through the ProductRecordRemove event; the
        /// list is serialized to JSON for upload.
        /// </summary>
        public RangeObservableCollection<ProductRecord> ProductRecordList { get; set; } = new RangeObservableCollection<ProductRecord>();

        // Form variables
        public DateEntry DateOfPurchase { get; set; } // *
        public PickerEntry Branch { get; set; } // *
        public BaseEntry TicketNumber { get; set; } // *
        /// <summary>
        /// True once a photo has been taken; Validate refuses to upload without it.
        /// </summary>
        bool _photo { get; set; } = false;
        private ImageSource _source;
        public PickerEntry Product { get; set; }
        public NumberEntry ProductNumber { get; set; }
        public DoubleEntry ProductAmount { get; set; }

        // Commands
        public ICommand TakePhotoCommand { get; }
        public ICommand AddProductCommand { get; }
        public ICommand UploadFileCommand { get; }

        public string PathName { get; set; }
        /// <summary>
        /// Holds only the photo's file extension; it is appended to the ticket number to form the
        /// uploaded file name.
        /// </summary>
        public string FileName { get; set; }
        public ImageSource Source
        {
            get => _source;
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        public bool Photo
        {
            get => _photo;
            set
            {
                _photo = value;
                OnPropertyChanged("Photo");
            }
        }

        /// <summary>
        /// Subscribes to the shared ProductRecordRemove event so that list items can be removed by
        /// id from outside this view model.
        /// </summary>
        public TicketSellerViewModel()
        {
            DateOfPurchase = new DateEntry()
            {
                Label = "Fecha de compra"
            };
            Branch = new PickerEntry()
            {
                Label = "Tienda"
            };
            TicketNumber = new NumberEntry()
            {
                Label = AppResources.TicketNumber
            };
            Product = new PickerEntry()
            {
                Label = "Nombre del producto"
            };
            ProductNumber = new NumberEntry()
            {
                Label = "Cantidad"
            };
            ProductAmount = new DoubleEntry()
            {
                Label = "Importe unitario"
            };

            TakePhotoCommand = new Command(async () => { await TakePhoto(); });
            AddProductCommand = new Command(AddProduct);
            UploadFileCommand = new Command(async () => { await UploadImage(); });

            Common.Events.ProductRecordRemove += EventsProductRecordRemove;
        }

        /// <summary>
        /// Holds Block for the whole load. The lists are cleared before the new items are added, so
        /// a repeated Init does not duplicate entries.
        /// </summary>
        public async Task Init()
        {
            await Task.Delay(100);

            Block = true;
            await Task.Delay(300);
            Branches.Clear();
            Branches.AddRange(await SearchShopsJSON());
            Products.Clear();
            Products.AddRange(await SearchProductJSON());
            Block = false;
        }

        public async Task<List<SHOP>> SearchShopsJSON()
        {
            var service = new HttpHelper<ShopJSON>();
            string url = Configuration.Configuration.Instance.TicketShopsURL;
            ShopJSON shopJSON = await service.GetRestServiceDataAsync(url);

            // OfType also drops null elements from the deserialized array.
            return shopJSON.shops.OfType<SHOP>().ToList();
        }

        public async Task<List<PRODUCT>> SearchProductJSON()
        {
            var service = new HttpHelper<ProductJSON>();
            string url = Configuration.Configuration.Instance.TicketProductsGacoflexURL;
            // Customers in the configured SUPRA category get the SUPRA product list; everyone else
            // gets the default list.
            if (CustomerProfile.Instance.Category == Configuration.Configuration.Instance.CategorySUPRA)
            {
                url = Configuration.Configuration.Instance.TicketProductsSUPRAURL;
            }
            ProductJSON productJSON = await service.GetRestServiceDataAsync(url);

            return productJSON.Products.OfType<PRODUCT>().ToList();
        }

        /// <summary>
        /// Returns silently when the device lacks a camera or photo-pick support. A permission
        /// refusal shows a warning instead of throwing.
        /// </summary>
        async Task TakePhoto()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported || !CrossMedia.Current.IsCameraAvailable)
            {
                return;
            }

            await CrossMedia.Current.Initialize();
            MediaFile photo;
            try
            {
                photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { PhotoSize = PhotoSize.MaxWidthHeight, MaxWidthHeight = 800 });
            }
            catch(Plugin.Media.Abstractions.MediaPermissionException)
            {
                ShowToastModal(AppResources.TicketRegistration, AppResources.CameraRequired, ToastModal.Type.WARNING);
                return;
            }

            if (photo != null)
            {
                Photo = true;
                // PathName and FileName are assigned inside the stream factory, so they are set
                // only when the image source actually opens the stream.
                Source = ImageSource.FromStream(() =>
                {
                    FileName = System.IO.Path.GetExtension(photo.Path);
                    PathName = photo.Path;
                    return photo.GetStream();
                });
            }
        }

        /// <summary>
        /// All three fields are validated, with no early exit, so each one shows its state; on
        /// failure one warning toast appears.
        /// </summary>
        private void AddProduct()
        {
            bool success = Product.Validate();
            success &= ProductNumber.Validate();
            success &= ProductAmount.Validate();
            if (!success)
            {
                ShowToastModal(AppResources.TicketRegistration, AppResources.ProductRequired, ToastModal.Type.WARNING);
            }
            else
            {
                // Amount is parsed as an int from the quantity field and Quantity as a double from
                // the unit amount; the entries' validation must ensure these parse.
                ProductRecordList.Add(new ProductRecord()
                {
                    Id = Product.Value.GetSelectedCode(),
                    Name = Product.Value.PickerDescription,
                    Amount = int.Parse(ProductNumber.Value),
                    Quantity = double.Parse(ProductAmount.Value),
                });
                // Required is switched off while the value is cleared and restored afterwards,
                // leaving the picker empty but still mandatory for the next product.
                Product.Required = false;
                Product.Value = null;
                Product.Required = true;
                ProductNumber.Value = null;
                ProductAmount.Value = null;
            }
        }

        private void EventsProductRecordRemove(object sender, string id)
        {
            // Only the first record with a matching Id is removed; an unknown id does nothing.
            ProductRecord RemoveProduct = ProductRecordList.FirstOrDefault(x => x.Id == id);
            if (RemoveProduct != null)
            {
                ProductRecordList.Remove(RemoveProduct);
            }
        }

        /// <summary>
        /// The entry checks run first. A missing photo and an empty product list each force false
        /// and show their own warning, so up to two toasts can appear.
        /// </summary>
        public bool Validate()
        {
            bool success = DateOfPurchase.Validate();
            success &= Branch.Validate();
            success &= TicketNumber.Validate();
            if (!Photo)
            {
                success &= Photo;
                ShowToastModal(AppResources.TicketRegistration, AppResources.PhotoRequired, ToastModal.Type.WARNING);
            }
            if (!ProductRecordList.Any())
            {
                success &= ProductRecordList.Any();
                ShowToastModal(AppResources.TicketRegistration, AppResources.ProductListRequired, ToastModal.Type.WARNING);
            }
            return success;
        }

        /// <summary>
        /// Posts the form only after Validate passes and when no other upload holds Block. The
        /// finally block releases Block whatever happens, including exceptions.
        /// </summary>
        async Task UploadImage()
        {
            if (!Validate())
                return;
            if (Block)
                return;

            Block = true;
            try
            {

            // Reads the photo from the path saved by TakePhoto.
            FileStream fs = new FileStream(PathName, FileMode.Open, FileAccess.Read);
            Dictionary<string, string> request = new Dictionary<string, string>();
            request.Add("user", Configuration.Configuration.Instance.TicketRecordUser);
            request.Add("pass", Configuration.Configuration.Instance.TicketRecordPass);
            request.Add("id_valtevik", CustomerProfile.Instance.Id.ToString());
            request.Add("carduser", CustomerProfile.Instance.Card);
            request.Add("shop", Branch.Value.GetSelectedId().ToString());
            request.Add("number_ticket", TicketNumber.Value);
            request.Add("products", JsonConvert.SerializeObject(ProductRecordList));
            request.Add("channel", "app");
            // DateOfPurchase holds a nullable date, which Validate is relied on to have filled in.
            request.Add("date_broadcast", DateOfPurchase.Value.Value.ToString("yyyy-MM-dd"));

            // Sends the extra "tipo" field only for SUPRA customers, which matches the product
            // list chosen in SearchProductJSON.
            if (CustomerProfile.Instance.Category == Configuration.Configuration.Instance.CategorySUPRA)
            {
                request.Add("tipo", "supra");
            }

            // The file is sent in the "file" field, named with the ticket number plus the
            // extension, for example "1234" and ".jpg" give "1234.jpg".
            var r = await PostRequest.PostFormUrlEncoded(Configuration.Configuration.Instance.TicketRecordURL, request, fs, "file", TicketNumber.Value + FileName);
            // Success is judged by looking for the status text in the raw reply; a null reply or
            // any other content shows the failure toast.
            if (r != null && r.Contains("\"status\":200"))
            {
                // Navigates to the success page first, then clears the photo, shop, ticket number
                // and products. The date and product entry fields are kept.
                await Shell.Current.GoToAsync($"success?type={SuccessViewModel.Type.REGISTER_TICKET}");
                Source = null;
                Photo = false;
                Branch.Required = false;
                Branch.Value = null;
                Branch.Required = true;
                TicketNumber.Value = null;
                ProductRecordList.Clear();
            }
            else
            {
                ShowToastModal(AppResources.TicketRegistration, AppResources.TicketFailure, ToastModal.Type.ERROR);
            }
            }
            finally
            {
                Block = false;
            }
        }
    }
}
