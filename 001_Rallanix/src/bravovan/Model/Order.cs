/*
 * One sort entry for Pagination: a column name and a boolean Criterial.
 */
namespace bravovan.Model
{
    public class Order
    {
        public string ColumnName { get; set; }
        public bool Criterial { get; set; }
    }
}
