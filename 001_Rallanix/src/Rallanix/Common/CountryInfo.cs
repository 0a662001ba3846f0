using System;

namespace Rallanix.Common
{
    /// <summary>
    /// The country this build is for, taken from the configuration.
    /// </summary>
    public class CountryInfo
    {
        public enum CountryApp { ARG, BRA, COL, CRI, ECU, SLV, MEX, NIC }

        private static CountryInfo instance;
        public static CountryInfo Instance => instance ?? (instance = new CountryInfo());

        public CountryApp Name { get; }

        private CountryInfo()
        {
            Name = (CountryApp)Enum.Parse(typeof(CountryApp), Configuration.Configuration.Instance.Country);
        }

        /// <summary>
        /// The phone dialling prefix, written before the local number.
        /// </summary>
        public string CountryCode()
        {
            return Configuration.Configuration.Instance.PhoneCode;
        }
    }
}
