/*
 * Data holder for a prize: a long id, a text code and a long catalog id.
 */
namespace bravovan.Model
{
    public class Prize
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public long CatalogId { get; set; }
    }
}
