/*
 * Plain data holder for a customer record: identity and card data, point and credit totals kept as
 * doubles, contact and address text, optional geographic levels and social ids. It has no logic,
 * and only DynamicFields gets an initial value, so every other reference-type property starts as
 * null.
 */
using System;
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace bravovan.Model
{
    public class Customer
    {
        public long Id { get; set; }
        public string Card { get; set; }
        public string FidelyCode { get; set; }
        public string GarrotorCode { get; set; }
        public string Category { get; set; }
        public short Status { get; set; }
        public string Pincode { get; set; }
        /// <summary>
        /// Expiration is non-nullable, so an unset value reads as DateTime.MinValue; Birthdate, by
        /// contrast, is null when absent.
        /// </summary>
        public DateTime Expiration { get; set; }
        public string UserName { get; set; }
        public CustomerLoginFlags Flags { get; set; }
        public int CardType { get; set; }
        public long LanguageId { get; set; }

        /// <summary>
        /// Point and credit counters are doubles, so fractional amounts can be stored. Nothing in
        /// this class keeps the balance fields below consistent with these totals.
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
        public string IdentityCard { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Gender { get; set; }
        public DateTime? Birthdate { get; set; }
        public string Notes { get; set; }
        public double Balance_points { get; set; }
        public double Balance_credits { get; set; }
        public double Balance_status_points { get; set; }
        public double PointsToExpire { get; set; }
        public double ExpiredPoints { get; set; }
        public CustomerLoginPrivacy Privacy { get; set; }
        public string MailContactData { get; set; }
        public string MobileContactData { get; set; }
        public string ContactNameContactData { get; set; }
        public string TelephoneContactData { get; set; }
        public string FaxContactData { get; set; }
        public string Address { get; set; }
        public string AddressNumber { get; set; }
        public string AddressPrefix { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// GeoLat and GeoLong are plain doubles that default to 0, so an unset position reads as
        /// 0,0.
        /// </summary>
        public double GeoLat { get; set; }
        public double GeoLong { get; set; }
        public int TotalExchangedPrizes { get; set; }
        /// <summary>
        /// Country and the five geographic levels are nullable, so absent ids stay null rather than
        /// 0.
        /// </summary>
        public long? Country { get; set; }
        public long? GeoLevel1 { get; set; }
        public long? GeoLevel2 { get; set; }
        public long? GeoLevel3 { get; set; }
        public long? GeoLevel4 { get; set; }
        public long? GeoLevel5 { get; set; }
        public double TotalManualDischargedPoints { get; set; }
        public double TotalDischargedPointsInSale { get; set; }
        public double TotalDischargedPointsInExchanged { get; set; }
        public double TotalDischargedPointsInTransfer { get; set; }
        public string FacebookId { get; set; }
        public string TwitterId { get; set; }
        public string InstagramId { get; set; }
        public string YoutubeId { get; set; }

        /// <summary>
        /// Starts as an empty list so fields can be added without a null check, though the setter
        /// still accepts null.
        /// </summary>
        public List<PersonalInfoDynamicField> DynamicFields { get; set; } = new List<PersonalInfoDynamicField>();
    }
}
