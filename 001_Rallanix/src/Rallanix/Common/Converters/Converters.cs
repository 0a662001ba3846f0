/*
 * Turns service records into app models. A filled form field becomes a request field carrying its
 * selected option's id. A customer prize becomes a catalog Prize with absolute image URLs and flat
 * category, flag and promotion values. The methods are static and read only
 * Configuration.Instance, for the image base URL.
 */
using System.Collections.Generic;
using System.Linq;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.UserRegistration;
using Rallanix.WSClient.Model;

namespace Rallanix.Common.Converters
{
    /// <summary>
    /// Conversions between the service models and the app's models.
    /// </summary>
    public static class Converters
    {
        /// <summary>
        /// A filled dynamic field of a form, sent with the id of its selected option.
        /// </summary>
        public static PersonalInfoDynamicField FormToRequestDynamicField(DynamicEntry entry)
        {
            // An entry with no selected option sends a null Value rather than an id.
            return new PersonalInfoDynamicField
            {
                Id = entry.Id,
                Value = entry.Value?.GetSelectedId().ToString()
            };
        }

        public static Prize PrizeCustomerToPrizeModel(PrizeCustomer prize)
        {
            // The main image goes first, then the others by Order; each path is joined to URLFNET
            // with a slash, e.g. "p/a.png" gives URLFNET + "/p/a.png".
            var images = new List<string>();
            if (!string.IsNullOrEmpty(prize.PathImage))
                images.Add(Configuration.Configuration.Instance.URLFNET + "/" + prize.PathImage);
            // Images with an empty path are dropped after sorting, so they leave no gap in the
            // list.
            images.AddRange(prize.OtherImages.OrderBy(it => it.Order).Where(it => !string.IsNullOrEmpty(it.PathImage))
                .Select(it => Configuration.Configuration.Instance.URLFNET + "/" + it.PathImage));
            // A missing category, flags or promotion becomes 0 or false; HasPromotion alone tells
            // a zero promotion from none.
            return new Prize
            {
                Id = prize.Id,
                Name = prize.Name,
                Description = prize.Description,
                Brand = prize.Brand,
                _Points = prize.Points,
                MaxExchange = prize.MaxToExchange,
                Stock = prize.Stock,
                Code = prize.PrizeCode,
                ImageURLList = images,
                CatalogId = prize.IdCatalog,
                CategoryId = prize.Category?.Id ?? 0,
                Outstanding = prize.Flags?.OutstandingPrize ?? false,
                TermsAndConditions = prize.TermsAndConditions,
                AvgQualification = prize.AvgQualification,
                HasPromotion = prize.Promotion != null,
                Kind = prize.Promotion?.Kind ?? 0,
                Promotion = prize.Promotion?.PromotionValue ?? 0
            };
        }
    }
}
