/*
 * Holds a campaign's identity and display settings together with two nested groups of booleans,
 * one for rights and one for operating flags. All three classes only hold auto-properties and have
 * no logic. Their nested objects are null and their booleans false until something assigns them.
 */
using System;

namespace Rallanix.WSClient.Model
{
    public class CustomerCampaign
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// AmountLastMovements, AmountPrizes and AmountDayNewsPrizes are plain ints, and nothing
        /// here limits their range, so zero or negative values are accepted.
        /// </summary>
        public int AmountLastMovements { get; set; }
        public string PointsTag { get; set; }
        public string CreditsTag { get; set; }
        public int AmountPrizes { get; set; }
        public int AmountDayNewsPrizes { get; set; }
        /// <summary>
        /// Rights and OperativeFlagsDTO start as null, so callers must check them before reading a
        /// flag through them.
        /// </summary>
        public CampaignRights Rights { get; set; }
        public OperativeFlagsDTO OperativeFlagsDTO { get; set; }
    }

    public class CampaignRights
    {
        public bool CanModifyContactInformation { get; set; }
        public bool CanModifyPassword { get; set; }
        public bool CanChargePointsWithQRProducts { get; set; }
        public bool CanChargePointsWithScratchoff { get; set; }
        public bool CanExchangePrizes { get; set; }
        public bool CanChargePointsWithVoucher { get; set; }
    }

    public class OperativeFlagsDTO
    {
        /// <summary>
        /// The Flags string and the booleans below are independent properties, and nothing in this
        /// class derives one from the other, so setting a boolean leaves Flags unchanged.
        /// </summary>
        public string Flags { get; set; }
        public bool useNameAsLoginInCustomersArea { get; set; }
        public bool UseCardAsLoginInCustomersArea { get; set; }
        public bool UseMailAsLoginInCustomersArea { get; set; }
        public bool UseIdentityCardAsLoginInCustomersArea { get; set; }
        public bool UseCustomerSearchByDNI { get; set; }
        public bool UseCustomerSearchByCard { get; set; }
        public bool UseCustomerSearchByBirthdate { get; set; }
        public bool UseCustomerSearchByCustomerID { get; set; }
        public bool UsePartialDeliverPrizes { get; set; }
        public bool UseCentralizedIssueCards { get; set; }
        public bool UseCustomerIDAsLoginInCustomersArea { get; set; }
        public bool ShowMinimumInfoinCustomerSearch { get; set; }
        public bool AskTicketInfoInSale { get; set; }
        public bool AskBirthdateInReplaceCard { get; set; }
        public bool AskDNIInReplaceCard { get; set; }
        public bool ShowNetMovements { get; set; }
        public bool UseManualAmountInsteadProducts { get; set; }
        public bool UseMultipleExchange { get; set; }
    }
}
