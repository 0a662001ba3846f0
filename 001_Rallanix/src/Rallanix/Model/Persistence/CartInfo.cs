/*
 * Persists carts as JSON in the app settings store under "cart-" plus a key; FillKart reloads the
 * current user's stored cart into Cart.Current.
 */
using Acr.UserDialogs;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.Profile;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;

namespace Rallanix.Model.Persistence
{
    public class CartInfo
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static void SaveInfo(List<PrizeCart> info, string key)
        {
            string valueJson = JsonConvert.SerializeObject(info);
            AppSettings.AddOrUpdateValue("cart-"+ key, valueJson);
        }

        public static List<PrizeCart> RetrieveInfo(string key)
        {
            // A missing key returns null rather than an empty list.
            string value = AppSettings.GetValueOrDefault("cart-"+key, null);
            if (value == null)
                return null;
            
            return JsonConvert.DeserializeObject<List<PrizeCart>>(value);
        }

        public static void CleanInfo(string key)
        {
            AppSettings.Remove("cart-"+key);
        }

        /// <summary>
        /// Uses CustomerProfile.Instance.Username as the key, so "user1" reads "cart-user1". With
        /// no username or no stored cart, the in-memory cart is left untouched; otherwise its items
        /// are replaced and UpdateItemsCounting recomputes the count.
        /// </summary>
        public static void FillKart()
        {
            if (CustomerProfile.Instance.Username == null)
                return;
            var cart = CartInfo.RetrieveInfo(CustomerProfile.Instance.Username);
            if (cart == null)
                return;
            Cart.Current.Items.Clear();
            foreach (var it in cart)
            {
                Cart.Current.Items.Add(it);
            }
            Cart.Current.UpdateItemsCounting();
        }

    }
}
