/*
 * Product shapes for tickets: PRODUCT can be offered in a picker and is told apart by its code,
 * while ProductRecord maps lowercase JSON keys onto its properties.
 */
using Rallanix.Model.Entry;
using Newtonsoft.Json;

namespace Rallanix.Model.Ticket
{
    public class ProductJSON
    {
        public PRODUCT[] Products { get; set; }
        public ProductJSON()
        {
        }
    }

    public class PRODUCT : IPickerObjectSelected
    {
        public string Code { get; set; }
        public string Desc { get; set; }

        public string PickerDescription => Desc;

        /// <summary>
        /// Every product reports id 0; its Code is what distinguishes one product from another.
        /// </summary>
        public long GetSelectedId()
        {
            return 0;
        }

        public string GetSelectedCode()
        {
            return Code;
        }


        public PRODUCT()
        {
        }
    }


    public class ProductRecord
    {

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("quantity")]
        public double Quantity { get; set; }



        /// <summary>
        /// Excluded from JSON; Id A1 with Name Soap gives (A1) Soap.
        /// </summary>
        [JsonIgnore]
        public string DisplayName => $"({Id}) {Name}";

    }
}
