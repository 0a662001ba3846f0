/*
 * Models prize exchanges as nested records. An ExchangePrize holds an order-level flag group and a
 * list of ExchangePrize1 lines. Each line points to its ExchangePrize2 catalog details plus
 * shipping, tracking, delivery movement and review data. ExchangeablePrize is a flat record with a
 * prize id and code, a quantity, and optional shop, catalog, point and money amounts. All classes
 * only hold data, so nested objects and lists start null and nothing checks quantities, amounts or
 * flag consistency.
 */
using Rallanix.Model.Entry;
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class ExchangeablePrize
    {
        public long PrizeId { get; set; }
        /// <summary>
        /// prizeCode and PrizeId are separate values, and nothing here requires either one or
        /// checks that they refer to the same prize.
        /// </summary>
        public string prizeCode { get; set; }
        public int Quantity { get; set; }
        public long? ShopId { get; set; }
        public long? CatalogId { get; set; }
        /// <summary>
        /// PointUse is a nullable int while moneyUse is a nullable double, so point amounts here
        /// are whole numbers even though ExchangePrize1.Points is a double.
        /// </summary>
        public int? PointUse { get; set; }
        public double? moneyUse { get; set; }
    }

    public class ExchangePrize
    {
        public long Id { get; set; }
        public string Code { get; set; }   
        public ExchangeFlag Flags { get; set; }
        public List<ExchangePrize1> PrizeList { get; set; }
    }

    public class ExchangePrize1
    {
        public long Id { get; set; }
        public DateTime ExchangeDate { get; set; }
        /// <summary>
        /// ExchangeDate and DeliverDate are not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DeliverDate { get; set; }
        public PrizeExchangeFlag Flags { get; set; }
        public double Points { get; set; }
        public double MoneyUsed { get; set; }
        public int Quantity { get; set; }
        public ExchangePrize2 Prize { get; set; }
        public string FoilNumber { get; set; }
        public string Name { get; set; }
        public ShippingCost ShippingCost { get; set; }
        public TrackingSend TrackingSend { get; set; }
        public MovementDeliver MovementDeliver { get; set; }
        public Review Review { get; set; }
        public int DiscountVoucherPointsApplyCount { get; set; }
    }

    public class ExchangePrize2
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double Points { get; set; }
      
        public double MoneyValue { get; set; }
        public int Stock { get; set; }
        public int MaxToExchange { get; set; }
        public string PrizeCode { get; set; }
        public PrizeExchangeCategory Category { get; set; }
       
        public PrizeExchangeFlag1 Flags { get; set; }
        public string PathImage { get; set; }
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// ForeignId is typed double here, unlike the long ids around it.
        /// </summary>
        public double ForeignId { get; set; }    
        public long IdCatalog { get; set; }
        public double MinimunPointsEP { get; set; }
        public double ShippingCostLocal { get; set; }
        public double ShippingCostForeign { get; set; }
        public double SuggestedRetailPrice { get; set; }
        public long CurrencyId { get; set; }
        public string CurrencySymbol { get; set; }
    }

    public class PrizeExchangeCategory
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int IdFather { get; set; }
        public int Order { get; set; }
        public string ImageFile { get; set; }
    }
    public class ExchangeFlag
    {
        public int Flags { get; set; }
        public bool Enabled { get; set; }
        public bool RetiredAllPrizes { get; set; }
    }

    public class PrizeExchangeFlag
    {
       /// <summary>
       /// The int Flags sits beside ten status booleans, and they are independent properties that
       /// nothing keeps consistent.
       /// </summary>
       public int Flags { get; set; }
       public bool AvailableForRetirement { get; set; }
       public bool Ordered { get; set; }
       public bool Retired { get; set; }
       public bool SentToShop { get; set; }
       public bool InStock { get; set; }
       public bool Confirmed { get; set; }
       public bool ReturnedForDamage { get; set; }
       public bool NotDeliveredCustomerMissing { get; set; }
       public bool InTransit { get; set; }
       public bool Refunded { get; set; }
    }

    public class PrizeExchangeFlag1
    {
        public bool Enabled { get; set; }
        public bool MixedPayment { get; set; }
        public bool OnlyMoneyToPay { get; set; }
        public bool OutstandingPrize { get; set; }
    }

    public class ShippingCost
    {
        public double ShippingCostValue { get; set; }
        public double ShippingTaxes { get; set; }
    }

    public class TrackingSend
    {
        public DateTime ShippingDate { get; set; }
        public string ShippingDocumentNbr { get; set; }
        public string SendingCompany { get; set; }
        public string TrackingNumber { get; set; }
    }

    /// <summary>
    /// StringtrackingSend has the same four members and types as TrackingSend, and neither class
    /// refers to the other.
    /// </summary>
    public class StringtrackingSend
    {
        public DateTime ShippingDate { get; set; }
        public string ShippingDocumentNbr { get; set; }
        public string SendingCompany { get; set; }
        public string TrackingNumber { get; set; }
    }

    public class MovementDeliver
    {
        public long Id { get; set; }
    }

    public class Review
    {
        public bool UseReview { get; set; }
        /// <summary>
        /// StarRate has no range check, so any int value is accepted.
        /// </summary>
        public int StarRate { get; set; }
    }
}
