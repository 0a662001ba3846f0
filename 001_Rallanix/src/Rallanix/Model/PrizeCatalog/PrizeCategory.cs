/*
 * Web-service prize category extended with a catalog id that holds -1 until it is set.
 */
namespace Rallanix.Model.PrizeCatalog
{
    public class PrizeCategory : WSClient.Model.PrizeCategory
    {
        public long CatalogId { get; set; } = -1;
    }
}
