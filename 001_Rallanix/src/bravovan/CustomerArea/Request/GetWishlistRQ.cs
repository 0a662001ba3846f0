using System.Net.Http;
using bravovan.CustomerArea.Response;
using Rallanix;
using bravovan.Model;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Request
{
    /// <summary>
    /// Builds the wishlist request; its reply carries only the answer code.
    /// </summary>
    public class GetWishlistRQ : CustomerAreaRQ<GetWishlistRP>
    {
        public Pagination Pagination;
        public GetWishlistRQ()
        {

        }

        protected override string Body()
        {
            // Pagination is included only when set, as in the other list requests.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                            <soapenv:Header/> 
                            <soapenv:Body>  
                                <fid:GetWishlistRequest>   
                                    <fid:session>" + Session + @"</fid:session>
                                    " + (Pagination != null ? Pagination.toXMLString() : "") + @"
                                </fid:GetWishlistRequest>                  
                            </soapenv:Body>
                        </soapenv:Envelope> ";
        }

        /// <summary>
        /// Reached only once the success code was found; the reply carries nothing else.
        /// </summary>
        protected override GetWishlistRP HandleResonde(string responseString)
        {
            return new GetWishlistRP { AnswerCode = 0 };
        }
    }
}
