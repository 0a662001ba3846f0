/*
 * Describes, for each customer data field, three independent switches: whether the field is shown,
 * whether it must be filled in, and whether it can only be read. The class holds 63
 * auto-properties in 21 triples and has no logic. Every switch defaults to false. Nothing here
 * rejects contradictory settings, such as a field that is mandatory but hidden, or one that is
 * both mandatory and read-only. Code that reads these settings has to decide how such combinations
 * are treated.
 */
namespace Rallanix.WSClient.Model
{
    /// <summary>
    /// Each group below follows the same Show, IsMandatory, IsReadOnly naming, and a new field
    /// keeps that pattern only if all three properties are added together.
    /// </summary>
    public class CompleteCustomerFields
    {
        public bool ShowName { get; set; }
        public bool IsMandatoryName { get; set; }
        public bool IsReadOnlyName { get; set; }

        public bool ShowSurname { get; set; }
        public bool IsMandatorySurname { get; set; }
        public bool IsReadOnlySurname { get; set; }

        public bool ShowBirthdate { get; set; }
        public bool IsMandatoryBirthdate { get; set; }
        public bool IsReadOnlyBirthdate { get; set; }

        public bool ShowAddress { get; set; }
        public bool IsMandatoryAddress { get; set; }
        public bool IsReadOnlyAddress { get; set; }

        public bool ShowAddressPrefix { get; set; }
        public bool IsMandatoryAddressPrefix { get; set; }
        public bool IsReadOnlyAddressPrefix { get; set; }

        public bool ShowZipCode { get; set; }
        public bool IsMandatoryZipCode { get; set; }
        public bool IsReadOnlyZipCode { get; set; }

        public bool ShowCountry { get; set; }
        public bool IsMandatoryCountry { get; set; }
        public bool IsReadOnlyCountry { get; set; }

        /// <summary>
        /// A single triple stands for geo levels as a group, whereas CustomerPersonalInfo stores
        /// GeoLevel1 through GeoLevel5 as five separate values.
        /// </summary>
        public bool ShowGeoLevels { get; set; }
        public bool IsMandatoryGeoLevels { get; set; }
        public bool IsReadOnlyGeoLevels { get; set; }

        /// <summary>
        /// DNI and its type are separate triples, so the document number can be required while its
        /// type stays optional, or the reverse.
        /// </summary>
        public bool ShowDNI { get; set; }
        public bool IsMandatoryDNI { get; set; }
        public bool IsReadOnlyDNI { get; set; }

        public bool ShowDNIType { get; set; }
        public bool IsMandatoryDNIType { get; set; }
        public bool IsReadOnlyDNIType { get; set; }

        public bool ShowTelephone { get; set; }
        public bool IsMandatoryTelephone { get; set; }
        public bool IsReadOnlyTelephone { get; set; }

        public bool ShowFax { get; set; }
        public bool IsMandatoryFax { get; set; }
        public bool IsReadOnlyFax { get; set; }

        public bool ShowMobile { get; set; }
        public bool IsMandatoryMobile { get; set; }
        public bool IsReadOnlyMobile { get; set; }

        public bool ShowEmail { get; set; }
        public bool IsMandatoryEmail { get; set; }
        public bool IsReadOnlyEmail { get; set; }

        public bool ShowGender { get; set; }
        public bool IsMandatoryGender { get; set; }
        public bool IsReadOnlyGender { get; set; }

        public bool ShowNotes { get; set; }
        public bool IsMandatoryNotes { get; set; }
        public bool IsReadOnlyNotes { get; set; }

        /// <summary>
        /// These three consent triples share their subjects with the UsedForPromotions,
        /// UsedForStatistics and UsedByOthers flags that CustomerPersonalInfo keeps inside its
        /// Privacy object.
        /// </summary>
        public bool ShowCustomerDataCanBeUsedForPromotions { get; set; }
        public bool IsMandatoryCustomerDataCanBeUsedForPromotions { get; set; }
        public bool IsReadOnlyCustomerDataCanBeUsedForPromotions { get; set; }

        public bool ShowCustomerDataCanBeUsedForStatistics { get; set; }
        public bool IsMandatoryCustomerDataCanBeUsedForStatistics { get; set; }
        public bool IsReadOnlyCustomerDataCanBeUsedForStatistics { get; set; }

        public bool ShowCustomerDataCanBeUsedByOthers { get; set; }
        public bool IsMandatoryCustomerDataCanBeUsedByOthers { get; set; }
        public bool IsReadOnlyCustomerDataCanBeUsedByOthers { get; set; }

        public bool ShowAccountNumber { get; set; }
        public bool IsMandatoryAccountNumber { get; set; }
        public bool IsReadOnlyAccountNumber { get; set; }

        public bool ShowFrequentFlyerNumber { get; set; }
        public bool IsMandatoryFrequentFlyerNumber { get; set; }
        public bool IsReadOnlyFrequentFlyerNumber { get; set; }
    }
}
