/*
 * Records movements: MovementContainer wraps a list of Movement. Each Movement carries the credits
 * and points charged and discharged, along with shop, flag and product details in nested objects.
 * The classes hold data only, so totals are not derived from the individual amounts, and nested
 * objects stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class MovementContainer
    {
        /// <summary>
        /// The property shares its name with the Movement type, which C# allows, and the list is
        /// null until assigned.
        /// </summary>
        public List<Movement> Movement { get; set; }
    }

    public class Movement
    {
        public long Id { get; set; }
        public long Campaign { get; set; }
        public int Terminal { get; set; }
        public string Card { get; set; }
        public string CardOld { get; set; }
        public int Kind { get; set; }
        public string Customer { get; set; }
        public int Operator { get; set; }
        /// <summary>
        /// DateTime and LocalTime are separate stored values, and nothing here converts one into
        /// the other.
        /// </summary>
        public DateTime DateTime { get; set; }
        public DateTime LocalTime { get; set; }
        public double ChargedCredits { get; set; }
        public double DischargedCredits { get; set; }
        public double DischargedGiftCredits { get; set; }
        public double ChargedPoints { get; set; }
        public double DischargedPoints { get; set; }
        public double ChargedPointsStatus { get; set; }
        public double DischargedPointsStatus { get; set; }
        public double CurrencyConversion { get; set; }
        public double ProfitMoneyLocal { get; set; }
        public double TotalMoney { get; set; }
        public double TotalBenefits { get; set; }
        public string Notes { get; set; }
        public double Discount { get; set; }
        public string MovementDescription { get; set; }
        /// <summary>
        /// Shop and ShopId are set independently, so ShopId can hold a value while Shop is null, or
        /// can differ from Shop.Id.
        /// </summary>
        public ShopMovement Shop { get; set; }
        public long ShopId { get; set; }
        public int KindCharge { get; set; }
        public FlagMovement Flag { get; set; }
        /// <summary>
        /// Product is a single ProductMovement rather than a list, so a movement carries at most
        /// one product code.
        /// </summary>
        public ProductMovement Product { get; set; }
        public int PromotionErrorCode { get; set; }
        public long SellerId { get; set; }
        public double PointsBenefits { get; set; }
        public double DiscountBenefits { get; set; }
    }

    /* Informacion sobre los comercios que realizaron movimientos en la campaña específica */
    public class ShopMovement
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CampaignIDByDefault { get; set; }
        public long CurrencyID { get; set; }
        public string CurrencySymbol { get; set; }
        public BehaviorFlags Behavior { get; set; }
    }

    /* Configuración operativa de los comercios */
    public class BehaviorFlags
    {
        /// <summary>
        /// Flags is a string kept beside the booleans, and it is not parsed into them.
        /// </summary>
        public string Flags { get; set; }
        public bool IsEnabled { get; set; }
        public bool UseOperator { get; set; }
        public bool Visible { get; set; }
        public bool LockedByDailyLimit { get; set; }
        public bool LockedByTimeslotLimit { get; set; }
    }

    public class FlagMovement
    {
        public int Flags { get; set; }
        public bool Canceled { get; set; }
        public bool WinPromo { get; set; }
        public bool WinDiscount { get; set; }
    }

    public class ProductMovement
    {
        public string Code { get; set; }
        public double Points { get; set; }
        public int Quantity { get; set; }
        public double Price { get; set; }
    }
}
