/*
 * Shapes a products payload: ProductJSON holds an array of PRODUCT items, each with uppercase CODE
 * and DESC strings.
 */
namespace Rallanix.Model.SaleRegistration
{
    public class ProductJSON
    {
        public PRODUCT[] PRODUCTS { get; set; }
        public ProductJSON()
        {
        }
    }

    public class PRODUCT
    {
        public string CODE { get; set; }
        public string DESC { get; set; }

        public PRODUCT()
        {
        }
    }
}
