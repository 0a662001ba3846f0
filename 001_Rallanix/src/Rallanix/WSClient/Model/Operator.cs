/*
 * Describes a logged-in operator: identity, language, a list of flag entries and a Profile of
 * permissions. Flags and Profile are public fields, while the other members are properties.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class Operator
    {
        /// <summary>
        /// Public field, not a property. It is null until assigned.
        /// </summary>
        public List<Flag> Flags;
        public long Id { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        /// <summary>
        /// Language is stored as a short.
        /// </summary>
        public short Language { get; set; }
        /// <summary>
        /// Public field. It stays null unless set, so callers must check it before reading
        /// permissions.
        /// </summary>
        public Profile Profile;
    }

    /// <summary>
    /// Pairs an integer Flags value with an enabled switch.
    /// </summary>
    public class Flag
    {
        public int Flags { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// Holds a raw Rights value alongside 28 boolean Can properties. Nothing in this class derives
    /// one from the other, so each must be set on its own. Every boolean defaults to false, so any
    /// permission not filled in reads as denied.
    /// </summary>
    public class Profile
    {
        public long Rights { get; set; }
        public bool CanDoNewCard { get; set; }
        public bool CanChargeCredits { get; set; }
        public bool CanDischargeCredits { get; set; }
        public bool CanChargePoints { get; set; }
        public bool CanDischargePoints { get; set; }
        public bool CanDoSale { get; set; }
        public bool CanApplyDiscount { get; set; }
        public bool CanAcceptVouchers { get; set; }
        public bool CanDeliverPromotions { get; set; }
        public bool CanLockCard { get; set; }
        public bool CanUnlockCard { get; set; }
        public bool CanReplaceCard { get; set; }
        public bool CanSearchCustomer { get; set; }
        public bool CanExchangePrizes { get; set; }
        public bool CanDeliverPrizes { get; set; }
        public bool CanExtendExpirationDate { get; set; }
        public bool CanModifyCategory { get; set; }
        public bool CanDeliverStatusPoints { get; set; }
        public bool CanRequestPoints { get; set; }
        public bool CanCancelTransaction { get; set; }
        public bool CanTransferPoints { get; set; }
        public bool CanCancelOtherTerminalTransactions { get; set; }
        public bool CanCancelTransactionById { get; set; }
        public bool CanLockCustomers { get; set; }
        public bool CanUnlockCustomers { get; set; }
        public bool CanModifyCustomer { get; set; }
        public bool CanDoCheckIn { get; set; }
        public bool CanDoCheckOut { get; set; }
    }
}
