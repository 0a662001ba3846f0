using System.Net.Http;
using bravovan.CustomerArea.Response;
using Rallanix;
using bravovan.Model;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Request
{
    /// <summary>
    /// Builds the wishlist request only; no reply parsing is defined here.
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
    }
}
