/*
 * Describes a prize offered to a customer: its price in points and money, stock, exchange limit,
 * category, flags, images, shipping costs, currency, rating and an optional promotion.
 * CustomerPrizeFlag, OtherImage and PrizePromotion are small helper types used only by its
 * properties.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class PrizeCustomer
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Brand { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Points and money values are stored as doubles.
        /// </summary>
        public double Points { get; set; }
        public double MoneyValue { get; set; }
        public int Stock { get; set; }
        public int MaxToExchange { get; set; }
        public string PrizeCode { get; set; }
        /// <summary>
        /// Reuses PrizeCategory, so a prize's category can be shown in a picker directly.
        /// </summary>
        public PrizeCategory Category { get; set; }
        public CustomerPrizeFlag Flags { get; set; }
        public string PathImage { get; set; }
        public string PathImageAbsolute { get; set; }
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// A double, while IdCatalog and CurrencyId are longs.
        /// </summary>
        public double ForeignId { get; set; }
        public long IdCatalog { get; set; }
        public double MinimunPointsEP { get; set; }
        public double ShippingCostLocal { get; set; }
        public double ShippingCostForeign { get; set; }
        public double SuggestedRetailPrice { get; set; }
        public long CurrencyId { get; set; }
        public string CurrencySymbol { get; set; }
        public double AvgQualification { get; set; }
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can enumerate it without a null check. Category,
        /// Flags and Promotion still start null.
        /// </summary>
        public List<OtherImage> OtherImages { get; set; } = new List<OtherImage>();
        public PrizePromotion Promotion { get; set; }
    }

    public class CustomerPrizeFlag
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// These four booleans default to false until set.
        /// </summary>
        public bool MixedPayment { get; set; }
        public bool OnlyMoneyToPay { get; set; }
        public bool OutstandingPrize { get; set; }
    }

    public class OtherImage
    {
        /// <summary>
        /// Holds a sort value for each image. This class does not sort by it.
        /// </summary>
        public int Order { get; set; }
        public string PathImage { get; set; }
        public string PathImageAbsolute { get; set; }
    }
    public class PrizePromotion
    {
        public long Id { get; set; }
        /// <summary>
        /// Kind is a raw long.
        /// </summary>
        public long Kind { get; set; }
        public double PromotionValue { get; set; }
    }
}
