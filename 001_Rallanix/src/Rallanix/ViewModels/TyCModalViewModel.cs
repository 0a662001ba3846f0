/*
 * Drives the terms-and-conditions modal. GetTerms finds the configured gallery and banner in
 * GalleryHandler's loaded data and wraps the banner's long description in a styled HTML page for a
 * web view. Accept loads the customer record and sets the terms dynamic field to "1". It drops
 * fields whose values are zero, negative or blank, sends the record back, and on success updates
 * the cached CustomerProfile. The modal is closed afterwards whether or not these calls succeed.
 */
using System;
using Rallanix.Configuration;
using Rallanix.Model.Main;
using Rallanix.Views;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class TyCModalViewModel : BaseViewModel
    {
        public Command AcceptCommand { get; }

        public TyCModalViewModel()
        {
            AcceptCommand = new Command(Accept);
        }

        public string GetTerms()
        {
            Block = true;
            // The gallery is matched on BannerTerms, then the banner inside it on
            // BannerTermsIdentifier, both read from Configuration.
            Gallery galleryContent = GalleryHandler.Current.Gallery.response.Find(it => it.GalleryId == Configuration.Configuration.Instance.BannerTerms);
            GalleryBanner banner = galleryContent.GalleryBanners.Find(x => x.GalleryBannerIdentifier == Configuration.Configuration.Instance.BannerTermsIdentifier);
            Block = false;

            // iOS gets a larger font size and padding (48px and 30px) than other platforms (18px
            // and 10px). The body text is the same on both.
            if(Device.RuntimePlatform == "iOS")
            {
                return "<html><head>                        \n" +
                        "                        <style>\n" +
                        "                          body {                            \n" +
                        "                            font-size: 48px;\n" +
                        "                            text-align: justify;\n" +
                        "                            text-justify: inter-word;\n" +
                        "                            padding: 30px;\n" +
                        "                          }\n" +
                        "                        </style>\n" +
                        "                        </head>\n" +
                        "                        <body>" + banner.GalleryBannerLargeDesription + "</body></html>";
            }
            else
            {
                return "<html>\n" +
                          "                          <style>\n" +
                          "                          body {                            \n" +
                          "                            font-size: 18px;\n" +
                          "                            text-align: justify;\n" +
                          "                            text-justify: inter-word;\n" +
                          "                            padding: 10px;\n" +
                          "                          }\n" +
                        "                        </style><title></title></head><body>" + banner.GalleryBannerLargeDesription + "</body></html>";
            }
            
        }

        /// <summary>
        /// Command takes an Action here, so Accept is async void. Block stops repeated taps from
        /// sending overlapping updates.
        /// </summary>
        async void Accept()
        {
            if (Block)
                return;

            Block = true;

            var getCustomerRequest = new bravovan.CustomerArea.Request.GetCustomerRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea()
            };

            var response = await getCustomerRequest.Send();

            if (response.Success)
            {
                // FindIndex returns -1 when the customer has no field with the terms id. In that
                // case a new field is appended with value "1" instead of updating the existing
                // one.
                var index = response.Customer.DynamicFields.FindIndex(it => it.Id == Model.Profile.CustomerProfile.Instance.TyCId);
                if (index >= 0)
                    response.Customer.DynamicFields[index].Value = "1";
                else
                    response.Customer.DynamicFields.Add(new WSClient.Model.PersonalInfoDynamicField() { Id = Model.Profile.CustomerProfile.Instance.TyCId, Value = "1" });

                // Keeps values that parse as a long only if they are above 0, and keeps other
                // values only if they are not blank after trimming. For example, "0" and "-3" are
                // dropped, "1" and "abc" are kept, and "  " is dropped. The terms field with "1"
                // always survives.
                response.Customer.DynamicFields = response.Customer.DynamicFields.FindAll(it =>
                {
                    if (long.TryParse(it.Value, out long aux)) 
                        return aux > 0;
                    else
                        return it.Value.Trim() != "";
                });

                var modifyRequest = new bravovan.CustomerArea.Request.ModifyCustomerRQ
                {
                    Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                    Customer = response.Customer
                };
                var modifyResponse = await modifyRequest.Send();

                if (modifyResponse.Success)
                {
                    Model.Profile.CustomerProfile.Instance.SetInfoFromCustomer(response.Customer);
                }
            }

            // Block is released and the modal is popped even when the get or modify request
            // failed.
            Block = false;
            await Shell.Current.Navigation.PopModalAsync();

        }
    }
}
