/*
 * Shop list payload: ShopJSON wraps an array of SHOP, and each SHOP can appear in a picker,
 * showing its name and identified by its numeric id.
 */
using System;
using Rallanix.Model.Entry;
using Newtonsoft.Json;

namespace Rallanix.Model.Ticket
{
    public class ShopJSON
    {
        private string version { get; set; }
        public SHOP[] shops { get; set; }

        public ShopJSON()
        {
        }
    }

    public class SHOP : IPickerObjectSelected
    {
        public long id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public long geo1 { get; set; }
        public long geo2 { get; set; }

        public string PickerDescription => name;

        public long GetSelectedId()
        {
            return id;
        }

        /// <summary>
        /// Shops carry no code, so the selected code is always empty.
        /// </summary>
        public string GetSelectedCode()
        {
            return String.Empty;
        }

        public SHOP()
        {
        }
    }
}
