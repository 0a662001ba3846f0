/*
 * Models a customer at login as one flat object carrying identity, card, contact, address,
 * geographic ids and running totals of points and credits, plus nested flag and privacy groups. A
 * separate registration request bundles campaign and category ids with a CustomerPersonalInfo. No
 * class here has behaviour. Balances and counters are stored as given and never recomputed, and
 * reference-typed members stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class CustomerLogin
    {
        public long Id { get; set; }
        public string Card { get; set; }
        public string FidelyCode { get; set; }
        public string IdentityCard { get; set; }
        public string Category { get; set; } 
        public short Status { get; set; } 
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Gender { get; set; }
        public string UserName { get; set; }
        public string Pincode { get; set; }
        /// <summary>
        /// Expiration is a non-nullable DateTime, so an unset value reads as DateTime.MinValue,
        /// whereas Birthdate is nullable and can be truly absent.
        /// </summary>
        public DateTime Expiration { get; set; }
        public DateTime? Birthdate { get; set; }
        public string Notes { get; set; }
        public CustomerLoginFlags Flags { get; set; }
        public CustomerLoginPrivacy Privacy { get; set; }
        public int CardType { get; set; }
        public long LanguageId { get; set; }
        /// <summary>
        /// Point and credit amounts are doubles, so fractional values are allowed.
        /// PointsChargedCount and PointsUsedCount are also doubles here, although
        /// CustomerBalanceTerminal stores them as int.
        /// </summary>
        public double PointsCharged { get; set; } 
        public double PointsChargedCount { get; set; }
        public double PointsUsed { get; set; }
        public double PointsUsedCount { get; set; }
        public double PointsStatusCharged { get; set; }
        public double PointsStatusUsed { get; set; }
        public double PointsMLMCharged { get; set; }
        public double PointsMLMUsed { get; set; }
        public double CreditsCharged { get; set; }
        public double CreditsUsed { get; set; }
        public double CreditsGiftCharged { get; set; }
        public int RechargesCard { get; set; }
        public int UsesCard { get; set; }
        public DateTime LastMovement { get; set; }
        public string MailContactData { get; set; }
        public string MobileContactData { get; set; }
        public string TelephoneContactData { get; set; }
        public string FaxContactData { get; set; }
        public string Address { get; set; }
        public string AddressNumber { get; set; }
        public string AddressPrefix { get; set; }
        public string Zip { get; set; }
        public long ParentCustomerId { get; set; }
        public double PercentajePointsParentCustomer { get; set; }
        public double PercentajeCreditsParentCustomer { get; set; }
        public long MlmCustomerId { get; set; }
        public double Geo_lat { get; set; } 
        public double Geo_long { get; set; }
        /// <summary>
        /// Country and the five geo levels are ids held as long and default to 0 rather than null,
        /// unlike the nullable longs of CustomerPersonalInfo.
        /// </summary>
        public long Country { get; set; } 
        public long GeoLevel1 { get; set; } 
        public long GeoLevel2 { get; set; } 
        public long GeoLevel3 { get; set; } 
        public long GeoLevel4 { get; set; } 
        public long GeoLevel5 { get; set; } 
        /// <summary>
        /// Balance_points is stored independently of PointsCharged and PointsUsed, and nothing here
        /// checks that it equals their difference.
        /// </summary>
        public double Balance_points { get; set; } 
        public double Balance_credits { get; set; }
        public double Balance_status_points { get; set; }
        public double PointsToExpire { get; set; }
        public double ExpiredPoints { get; set; }
        public long ZoneId { get; set; }
        public short Customer_area_status { get; set; } 
        public int TotalExchangedPrizes { get; set; }
        public double TotalMoneyInSale { get; set; }
        public double PaidMoneyInSale { get; set; }
        public int TotalMlmChildren { get; set; }
        public double TotalManualDischargedPoints { get; set; }
        public double TotalDischargedPointsInSale { get; set; }
        public double TotalDischargedPointsInExchanged { get; set; }
        public double TotalDischargedPointsInTransfer { get; set; }
        /// <summary>
        /// Registration ids are int here but long in CustomerTerminal, so copying them from that
        /// class needs a narrowing cast.
        /// </summary>
        public int Registration_shop_id { get; set; }
        public int Registration_net_id { get; set; }
        public int Registration_shop_foreign_id { get; set; }
        public int Registration_net_foreign_id { get; set; }

        /// <summary>
        /// DynamicFieldList has no initializer, so it is null until assigned, unlike the list of
        /// the same name in CustomerPersonalInfo, which starts empty.
        /// </summary>
        public List<PersonalInfoDynamicField> DynamicFieldList { get; set; }
    }

    public class CustomerLoginFlags
    {
        /// <summary>
        /// The Flags string sits beside the booleans with no code linking them, so the two can
        /// disagree.
        /// </summary>
        public string Flags  { get; set; }
        public bool ActivatedFromPointsCharge  { get; set; }
        public bool NameChanged  { get; set; }
        public bool FailCardActivation  { get; set; }
        public bool MigratedFromValteVik1  { get; set; }
        public bool MigratedFromValteVik2  { get; set; }
        public bool FatherExtension  { get; set; }
        public bool ActivatedOfflineWithoutPoints  { get; set; }
        public bool Merged  { get; set; }
        public bool Imported  { get; set; }
        public bool WonPointsByCompleteAllData  { get; set; }
        public bool DecrementCardStockByImport  { get; set; }
        public bool NotGivePointsOnActivationFromExternalComponent  { get; set; }
    }

    public class CustomerLoginPrivacy
    {
        /// <summary>
        /// These privacy booleans are non-nullable, so an unset choice reads as false, while
        /// PersonalInfoPrivacy uses nullable booleans that can stay null.
        /// </summary>
        public bool UsedForPromotions { get; set; }
        public bool UsedForStatistics { get; set; }
        public bool UsedByOthers { get; set; }
        public bool UsedByGral { get; set; }
    }

    public class CustomerRegistrationVC
    {
        /// <summary>
        /// The explicit empty constructor leaves every property at its default: both ids are 0, and
        /// RegistrationShopId and PersonalInfo are null.
        /// </summary>
        public CustomerRegistrationVC()
        {
        }

        public long CampaignId { get; set; }
        public long CategoryId { get; set; }
        public long? RegistrationShopId { get; set; }
        public CustomerPersonalInfo PersonalInfo { get; set; }
    }


}
