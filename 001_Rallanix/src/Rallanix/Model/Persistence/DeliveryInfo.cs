/*
 * Declares delivery address fields in DeliveryInfo. DeliveryInfoHandler persists form entries as
 * JSON in the app settings store under "delivery-" plus a key, and can read or remove them.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rallanix.Model.Entry;

namespace Rallanix.Model.Persistence
{
    public class DeliveryInfo
    {
        public String Email { get; set; }
        public String State { get; set; }
        public String City { get; set; }
        public String ZipCode { get; set; }
        public String Delegation { get; set; }
        public String Colony { get; set; }

        public String Streeet { get; set; }

        public String IntNumber { get; set; }

        public String ExtNumber { get; set; }

        public String PersonReceive { get; set; }
        public String Reference { get; set; }
    }

    public class DeliveryInfoHandler
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Serializes every public property of each BaseEntry, not just Value.
        /// </summary>
        public static void SaveDeliveryInfo(Dictionary<String, BaseEntry> info, string key)
        {
            string valueJson = JsonConvert.SerializeObject(info);
            AppSettings.AddOrUpdateValue("delivery-" + key , valueJson);
        }

        public static Dictionary<string, object> RetrieveDeliveryInfo(String key)
        {
            string value = AppSettings.GetValueOrDefault("delivery-" + key, null);
            if (value == null)
                return null;
            // Reading back yields Dictionary<string, object>, not BaseEntry. With Json.NET each
            // stored entry comes back as a JObject, so callers read its fields by name, such as
            // "Value".
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(value);
        }

        public static void CleanDeliveryInfo(String key)
        {
            AppSettings.Remove("delivery-" + key);
        }
    }
}
