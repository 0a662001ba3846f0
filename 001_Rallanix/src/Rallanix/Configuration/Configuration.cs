/*
 * Deserializes the embedded JSON settings into one Configuration object whose properties the rest
 * of the app reads. Instance loads the resource on first access and caches the result. Load throws
 * NoConfigurationException when the stream is missing or the JSON gives null, so a failed first
 * read of Instance throws rather than returning null.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Rallanix.Exceptions;

namespace Rallanix.Configuration
{
    /// <summary>
    /// The app's settings for the country and environment it is built for (endpoints, credentials,
    /// ids, URLs). They are read once from the settings file embedded in the app.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Must match the manifest name of the embedded settings file exactly; otherwise
        /// GetManifestResourceStream returns null and Load throws.
        /// </summary>
        public const string ResourceName = "Rallanix.settings.json";

        /// <summary>
        /// Stays null until a load succeeds; a load that throws leaves it null, so the next read of
        /// Instance tries again.
        /// </summary>
        private static Configuration instance;

        public static Configuration Instance
        {
            get
            {
                if (instance == null)
                    instance = Load(typeof(Configuration).Assembly.GetManifestResourceStream(ResourceName));
                return instance;
            }
        }

        /// <summary>
        /// Reads the settings from a stream; a missing or empty one means there is no configuration.
        /// </summary>
        public static Configuration Load(Stream stream)
        {
            if (stream == null)
                throw new NoConfigurationException();
            // Disposing the reader also closes the resource stream that Instance opened.
            using (var reader = new StreamReader(stream))
            {
                // Json.NET matches JSON keys to these properties by name. Keys with no property
                // are ignored, and properties missing from the JSON keep their defaults of null, 0
                // or false.
                var configuration = JsonConvert.DeserializeObject<Configuration>(reader.ReadToEnd());
                // A document that deserializes to null, such as the literal null, is treated like
                // a missing resource.
                if (configuration == null)
                    throw new NoConfigurationException();
                return configuration;
            }
        }

        public bool IsTest { get; set; }
        /// <summary>
        /// Must be one of the CountryInfo.CountryApp names: CountryInfo parses it with Enum.Parse
        /// and throws on any other value. The parsed country then picks the login page, the
        /// delivery form and the profile edit page.
        /// </summary>
        public string Country { get; set; }
        public string CultureInfo { get; set; }
        public long CountryCode { get; set; }
        /// <summary>
        /// Dialling prefix that CountryInfo.CountryCode returns.
        /// </summary>
        public string PhoneCode { get; set; }

        public string CustomerEndpoint { get; set; }
        public string TerminalEndpoint { get; set; }
        public string BackOfficeEndpoint { get; set; }
        public string AlianzasEndPoint { get; set; }
        public string CustomerKind { get; set; }
        public string BackOfficeKind { get; set; }
        public string BackOfficeUsername { get; set; }
        public string BackOfficePassword { get; set; }
        public string TerminalSerial { get; set; }
        public string TerminalOperator { get; set; }
        public string TerminalPassword { get; set; }
        public string AlianzasoperadorWS { get; set; }
        public string Alianzascontrasenia { get; set; }
        public int AlianzasidCanal { get; set; }
        public int AlianzasidPrograma { get; set; }
        public long AlianzasidUsuario { get; set; }
        public string EMAIL_CONTACT { get; set; }

        public string CMS { get; set; }
        public string CMSUsername { get; set; }
        public string CMSPassword { get; set; }
        public string MenuLateral { get; set; }
        public string MenuHome { get; set; }
        public string BannerHome { get; set; }
        public string BannerHomeModal { get; set; }
        public string BannerTerms { get; set; }
        public string BannerTermsIdentifier { get; set; }
        public string OneSignalAppId { get; set; }

        /// <summary>
        /// Base of prize image URLs: Converters adds a slash and the image path, so a trailing
        /// slash here gives a double slash.
        /// </summary>
        public string URLFNET { get; set; }
        public string TermsURL { get; set; }
        public string PrivacyURL { get; set; }
        public string ProductURL { get; set; }
        public string TicketShopsURL { get; set; }
        public string TicketProductsGacoflexURL { get; set; }
        public string TicketProductsSUPRAURL { get; set; }
        public string TicketDataURL { get; set; }
        public string TicketSeed { get; set; }
        public int CydatecPrograma { get; set; }
        public string TicketRecordURL { get; set; }
        public string TicketRecordUser { get; set; }
        public string TicketRecordPass { get; set; }
        public string MovementsSellerURL { get; set; }

        public string CardPrefix { get; set; }
        public int FinalUserCategory { get; set; }
        public List<string> CategorySeller { get; set; }
        public string CategorySUPRA { get; set; }
        public int CategoryVirtualPrize { get; set; }
        public long DirectPrizeCatalogID { get; set; }
        public long CustomerCampaignID { get; set; }
        public int DELETE_ACCOUNT_POLL_ID { get; set; }
        public int DELETE_ACCOUNT_OTHER_ID { get; set; }

        public long CUSTOMER_PROFILE_ID { get; set; }
        public long CONSTRUCTION_COMPANY { get; set; }
        public long CONSTRUCTION_SPECIALIST { get; set; }
        public long CONSTRUCTION_PROFESSIONAL { get; set; }
        public long HOME_USE { get; set; }
        public long OCCUPATION_ID { get; set; }
        public List<long> CONSTRUCTION_COMPANY_LIST { get; set; }
        public List<long> CONSTRUCTION_SPECIALIST_LIST { get; set; }
        public List<long> CONSTRUCTION_PROFESSIONAL_LIST { get; set; }
        public List<long> HOME_USE_LIST { get; set; }

        public long FINAL_USER_DELETE_ACCOUNT_ID { get; set; }
        public long FINAL_USER_REQUEST_DELETE_ACCOUNT_ID { get; set; }
        public long FINAL_USER_COMPLETE_DELETE_ACCOUNT_ID { get; set; }
        public long FINAL_USER_DELETE_ACCOUNT_DATE_ID { get; set; }
        public long FINAL_USER_TYC_ID { get; set; }
        public long DISTRIBUTOR_USER_DELETE_ACCOUNT_ID { get; set; }
        public long DISTRIBUTOR_USER_REQUEST_DELETE_ACCOUNT_ID { get; set; }
        public long DISTRIBUTOR_COMPLETE_DELETE_ACCOUNT_ID { get; set; }
        public long DISTRIBUTOR_USER_DELETE_ACCOUNT_DATE_ID { get; set; }
        public long DISTRIBUTOR_USER_TYC_ID { get; set; }
        public long SELLER_USER_DELETE_ACCOUNT_ID { get; set; }
        public long SELLER_USER_REQUEST_DELETE_ACCOUNT_ID { get; set; }
        public long SELLER_USER_COMPLETE_DELETE_ACCOUNT_ID { get; set; }
        public long SELLER_USER_DELETE_ACCOUNT_DATE_ID { get; set; }
        public long SELLER_USER_TYC_ID { get; set; }
    }
}
