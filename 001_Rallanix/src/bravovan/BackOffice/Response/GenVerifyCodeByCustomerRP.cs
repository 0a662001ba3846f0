/*
 * Back-office reply type that adds nothing to the base response.
 */
namespace bravovan.BackOffice.Response
{
    public class GenVerifyCodeByCustomerRP : bravovan.Response
    {
        public GenVerifyCodeByCustomerRP() : base(true) { }
    }
}
