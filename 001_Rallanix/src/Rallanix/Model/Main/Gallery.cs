/*
 * Data shapes for banner galleries. A Gallery has an id, a status and its GalleryBanner list. Each
 * banner carries its image, texts, date window, position and the targets its link or button can
 * point to.
 */
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Markup;

namespace Rallanix.Model.Main
{
    public class Gallery
    {
        public string GalleryId { get; set; }
        public string GalleryStatus { get; set; }
        public List<GalleryBanner> GalleryBanners { get; set; }
    }

    public class GalleryBanner
    {
        public string GalleryBannerId { get; set; }
        public string GalleryBannerIdentifier { get; set; }
        public string GalleryBannerStatus { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so when a deserializer builds a banner that has no date, the
        /// property keeps its default, DateTime.MinValue.
        /// </summary>
        public DateTime GalleryBannerDateStart { get; set; }
        public DateTime GalleryBannerDateEnd { get; set; }
        public string GalleryBannerType { get; set; }
        public string GalleryBannerImgName { get; set; }
        public string GalleryBannerImgURL { get; set; }
        public string GalleryBannerShortDescription { get; set; }
        public string GalleryBannerLargeDesription { get; set; }

        //Button Properties

        public string GalleryBannerLinkType { get; set; }
        /// <summary>
        /// Held as text, not a bool, so the value is kept exactly as the service sends it.
        /// </summary>
        public string GalleryBannerHasButton { get; set; }
        public string GalleryBannerButtonLabel { get; set; }
        public string GalleryBannerButtonUrl { get; set; }
        public string GalleryBannerCatalogId { get; set; }
        public string GalleryBannerPriceId { get; set; }
        public string GalleryBannerMessageId { get; set; }
        public string GalleryBannerSectionId { get; set; }
        public string GalleryBannerExternalLink { get; set; }
        public string GalleryBannerTitle { get; set; }
        public int GalleryBannerPosition { get; set; }
    }
}
