/*
 * Redeemed prize as shown in a status list, with parcel, tracking, review and voucher fields and
 * two display labels; IsExpanded starts false.
 */
using System;
using System.Globalization;

namespace Rallanix.Model.PrizeStatus
{
    public class ProductStatus
    {
        public long Id { get; set; }
        public String Name { get; set; }
        public String ImageURL { get; set; }
        public String Brand { get; set; }

        public String Code { get; set; }

        public int Points { get; set; }

        public long CatalogId { get; set; }

        public int Quantity { get; set; }

        public DateTime Date { get; set; }

        public string Parcel { get; set; }

        public string TrackingNumber { get; set; }

        public long MovementId { get; set; }

        public long StarRate { get; set; }
        public bool UseReview { get; set; }

        public int DiscountVoucherPointsApplyCount { get; set; }

        public bool IsVirtualBonus { get; set; }

        public bool IsExpanded { get; set; } = false;

        public string PointsLabel
        {
            get
            {
                // When discount vouchers apply, the points are hidden and a fixed text is shown
                // instead. Otherwise 12500 becomes 12,500 puntos, with invariant grouping.
                if(DiscountVoucherPointsApplyCount > 0)
                    return "Premio directo";

                var points = string.Format(CultureInfo.InvariantCulture, "{0:#,##0}", Points);
                return $"{points} puntos";
            }
        }

        /// <summary>
        /// Always formatted with the es-MX culture, whatever the device culture, so the month
        /// abbreviations are Spanish.
        /// </summary>
        public string DateLabel { get => Date.ToString("dd-MMM-yyyy", new CultureInfo("es-MX")); }
    }
}
