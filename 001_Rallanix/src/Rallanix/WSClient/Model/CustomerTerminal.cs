/*
 * Models a customer as seen by a terminal. A top-level object carries card, registration, zone and
 * totals data, and groups balances, personal details and customer-area channel flags into three
 * nested objects. The personal details use nullable ids, dates and privacy choices, so an absent
 * value stays distinct from zero or false. They also hold two lists, one for interest areas and
 * one for dynamic field values. None of the classes contain logic, and nothing keeps the nested
 * and top-level copies of related values in step.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class CustomerTerminal
    {
        public long Id { get; set; }
        public long CampaignId { get; set; }
        public string Card { get; set; }
        public short Status { get; set; }
        public string FidelyCode { get; set; }
        public long ParentCustomerId { get; set; }
        public long MlmCustomerId { get; set; }

        public string MlmCustomerCard { get; set; }
        public int TotalMlmChildren { get; set; }
        public long Registration_shop_id { get; set; }
        public long Registration_net_id { get; set; }
        public long Registration_shop_foreign_id { get; set; }
        public long Registration_net_foreign_id { get; set; }
        public long ZoneId { get; set; }
        public long ZoneForeignId { get; set; }
        public int Customer_area_status { get; set; }
        public int TotalExchangedPrizes { get; set; }
        /// <summary>
        /// IssuedDate is held as a string rather than a DateTime, so no parsing or format check
        /// happens here.
        /// </summary>
        public string IssuedDate { get; set; }
        public string MailContactData { get; set; }
        public string MobileContactData { get; set; }
        public string FaxContactData { get; set; }
        public string TelephoneContactData { get; set; }
        public double TotalMoneyInSale { get; set; }
        public double PaidMoneyInSale { get; set; }
        public double TotalManualDischargedPoints { get; set; }
        public double TotalDischargedPointsInSale { get; set; }
        public double TotalDischargedPointsInExchanged { get; set; }
        public double TotalDischargedPointsInTransfer { get; set; }
        /// <summary>
        /// PointsToExpire and ExpiredPoints also exist on BalanceData, and the two copies are
        /// separate properties that may differ.
        /// </summary>
        public double PointsToExpire { get; set; }
        public double ExpiredPoints { get; set; }

        /// <summary>
        /// The three nested objects have no initializers and are null until assigned.
        /// </summary>
        public CustomerBalanceTerminal BalanceData { get; set; }
        public CustomerPersonalInfo PersonalInfo { get; set; }
        public CustomerAreaFlags CustomerAreaFlags { get; set; }
    }

    public class CustomerBalanceTerminal
    {
        public int Category { get; set; }
        public short Status { get; set; }
        public short CardType { get; set; }
        public double PointsCharged { get; set; }
        public double PointsUsed { get; set; }
        public double CreditsCharged { get; set; }
        public double CreditsUsed { get; set; }
        public double CreditsGiftCharged { get; set; }
        public double CreditsGiftUsed { get; set; }
        /// <summary>
        /// The counters use mixed types: RechargesCard is a double while UsesCard is a short, whose
        /// largest value is 32767.
        /// </summary>
        public double RechargesCard { get; set; }
        public short UsesCard { get; set; }
        public double Balance_points { get; set; }
        public double Balance_credits { get; set; }
        public double Balance_gift_credits { get; set; }
        public double Total_money_in_sale { get; set; }
        public double Paid_money_in_sale { get; set; }
        public int PointsChargedCount { get; set; }
        public int PointsUsedCount { get; set; }
        public int creditsUsedCount { get; set; }
        public int creditsGiftUsedCount { get; set; }
        public double PointsToExpire { get; set; }
        public double ExpiredPoints { get; set; }
        public double PointsToMoney { get; set; } 
    }

    public class CustomerPersonalInfo
    {
        /// <summary>
        /// ForeignId, Birthdate, Country and the geo levels are nullable, so null and 0 (or null
        /// and a real date) are distinct states for callers to tell apart.
        /// </summary>
        public int? ForeignId { get; set; }
        public string IdentityCard { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Gender { get; set; }
        public DateTime? Birthdate { get; set; }
        public string Notes { get; set; }
        public string UserName { get; set; }
        public PersonalInfoPrivacy Privacy { get; set; }
        public string MailContactData { get; set; }
        public string MobileContactData { get; set; }
        public string TelephoneContactData { get; set; }
        public string FaxContactData { get; set; }
        public string Address { get; set; }
        public string AddressNumber { get; set; }
        public string AddressPrefix { get; set; }
        public string Zip { get; set; }
        public long? Country { get; set; }
        public long? GeoLevel1 { get; set; }
        public long? GeoLevel2 { get; set; }
        public long? GeoLevel3 { get; set; }
        public long? GeoLevel4 { get; set; }
        public long? GeoLevel5 { get; set; }
        public string FacebookId { get; set; }
        public string TwitterId { get; set; }
        public string InstagramId { get; set; }
        public string YoutubeId { get; set; }
        public string AccountNumber { get; set; }
        public string FrequentFlyerNumber { get; set; }
       
        /// <summary>
        /// Both lists are initialized to empty, so callers can add entries without a null check
        /// unless something assigns null to the property.
        /// </summary>
        public List<PersonalInfoInterestArea> InterestArea { get; set; } = new List<PersonalInfoInterestArea>();

        public List<PersonalInfoDynamicField> DynamicFieldList { get; set; } = new List<PersonalInfoDynamicField>();
    }

    public class PersonalInfoPrivacy
    {
        /// <summary>
        /// Flags is a nullable short beside the nullable booleans and expiry dates, and each is a
        /// separate property, so a null boolean says nothing about Flags.
        /// </summary>
        public short? Flags { get; set; }
        public bool? UsedForPromotions { get; set; }
        public bool? UsedForStatistics { get; set; }
        public bool? UsedByOthers { get; set; }
        public bool? CanGetCurrentLocation { get; set; }
        public bool? CanComunicaVerification { get; set; }
        public DateTime? ExpDateUsedProm { get; set; }
        public DateTime? ExpDateUsedStatis { get; set; }
        public DateTime? ExpDateUsedOthers { get; set; }
        public DateTime? ExpDateUsedGen { get; set; }
    }

    public class PersonalInfoInterestArea
    {
        /// <summary>
        /// Id is paired with Active, so an interest area can be listed as inactive instead of being
        /// left out.
        /// </summary>
        public long Id { get; set; }
        public bool Active { get; set; }
    }

    public class PersonalInfoDynamicField
    {
        public long Id { get; set; }
        /// <summary>
        /// Value is stored as text whatever the field's data type, so any conversion happens
        /// outside this class.
        /// </summary>
        public string Value { get; set; }
    }

    public class CustomerAreaFlags
    {
        /// <summary>
        /// Flags is an int alongside five channel booleans, and no code derives either from the
        /// other.
        /// </summary>
        public int Flags { get; set; }

        public bool UseWeb { get; set; }
        public bool UseAndroid { get; set; }
        public bool UseiOS { get; set; }
        public bool UseJME { get; set; }
        public bool UseBB { get; set; }
    }
}
