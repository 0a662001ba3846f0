/*
 * Static service endpoints, read from Rallanix configuration when the class is first used, and the
 * XML namespace URIs that the requests write into their envelopes.
 */
namespace bravovan
{
    public class Settings
    {
        public Settings()
        {
        }

        /// <summary>
        /// The fields are public, static and writable, so reassigning one changes the endpoint or
        /// namespace for every later request.
        /// </summary>
        public static string BACK_OFFICE_URL = Rallanix.Configuration.Configuration.Instance.BackOfficeEndpoint;

        public static string BACK_OFFICE_NS = "http://GarrotorNET3_BACKOFFICEWS_01_50_00.Local";
        public static string BACK_OFFICE_NS2 = "http://GarrotorNET3_BACKOFFICEWS_01_50_00";

        public static string CUSTOMER_AREA_URL = Rallanix.Configuration.Configuration.Instance.CustomerEndpoint;
        /// <summary>
        /// Binds the fid prefix in customer-area bodies and builds the XName used to read
        /// answerCode, so it must match the reply's namespace.
        /// </summary>
        public static string CUSTOMER_AREA_NS = "http://GarrotorNET3_CustomerArea_01_72_00.Local";

        public static string TERMINAL_URL = Rallanix.Configuration.Configuration.Instance.TerminalEndpoint;
        public static string TERMINAL_AREA_NS = "http://GarrotorNET3_WS_01_56_00.Local";
        public static string TERMINAL_AREA_NS2 = "http://GarrotorNET3_SW_01_56_00";

        public static string ALIANZAS_URL = Rallanix.Configuration.Configuration.Instance.AlianzasEndPoint;

        public static string ALIANZAS_NS = "https://tools.loyalty-platform.example/apis/core/2_6/AlliancesWS.php";
    }
}
