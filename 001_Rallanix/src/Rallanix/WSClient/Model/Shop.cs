/*
 * Shop record that can be shown in a picker. It holds identity, company, location as a country
 * plus five geo levels and coordinates, contact details, two categories and behaviour flags. For
 * the picker it returns Id, uses Name as the label and an empty code.
 */
using Rallanix.Model.Entry;

namespace Rallanix.WSClient.Model
{
    public class Shop : IPickerObjectSelected
    {
        public long Id { get; set; }

        public long ForeignId { get; set; }

        public string Name { get; set; }
        
        public string Description { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// Country and the five GeoLevel values are plain longs, with no check in this class.
        /// </summary>
        public long Country { get; set; }

        public long GeoLevel1 { get; set; }

        public long GeoLevel2 { get; set; }

        public long GeoLevel3 { get; set; }

        public long GeoLevel4 { get; set; }

        public long GeoLevel5 { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// GeoLat and GeoLong are doubles. Because a double defaults to 0, an unset shop reads as
        /// coordinates 0,0.
        /// </summary>
        public double GeoLat { get; set; }

        public double GeoLong { get; set; }

        public string ContactName { get; set; }

        public int LocalCurrency { get; set; }

        public string AddressNumber { get; set; }

        public string Zip { get; set; }

        public string TaxNumber { get; set; }

        public string Telephone { get; set; }

        public string ContactTelephone { get; set; }

        /// <summary>
        /// These two names are lower-case properties of type int.
        /// </summary>
        public int shopCategory1 { get; set; }

        public int shopCategory2 { get; set; }

        public BehaviorFlags BehaviorFlags { get; set; }

        public string ShopType { get; set; }

        /// <summary>
        /// The shop is picked by its Id, and Name is used as its label, where PrizeCategory uses
        /// Description.
        /// </summary>
        public long GetSelectedId() => Id;
        public string PickerDescription => Name;
        /// <summary>
        /// Always returns an empty string, as PrizeCategory does.
        /// </summary>
        public string GetSelectedCode() => string.Empty;
    }
}
