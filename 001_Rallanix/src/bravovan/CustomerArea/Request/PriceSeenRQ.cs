/*
 * Builds a PrizeSeenRequest SOAP body from the session and three escaped identifiers.
 * HandleResonde ignores the reply text.
 */
using Rallanix;
using bravovan.CustomerArea.Response;
using System.Security;

namespace bravovan.CustomerArea.Request
{
    public class PriceSeenRQ : CustomerAreaRQ<PriceSeenRP>
    {
        /// <summary>
        /// These three properties have no access modifier, so they are private and can be set only
        /// from inside this class.
        /// </summary>
        string CatalogId { get; set; }
        string PrizeCode { get; set; }
        string PrizeId { get; set; }

        public PriceSeenRQ() { }

        protected override string Body()
        {
            // The session goes into a sessionID element without escaping. Each identifier element
            // is always written, whatever its value.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                        <soapenv:Header/>
                        <soapenv:Body>  
                            <fid:PrizeSeenRequest> 
                                <fid:sessionID>" + Session + @"</fid:sessionID>
                                <fid:catalogId>" + SecurityElement.Escape(CatalogId) + @"</fid:catalogId>     
                                <fid:prizeCode>" + SecurityElement.Escape(PrizeCode) + @"</fid:prizeCode>      
                                <fid:prizeId>" + SecurityElement.Escape(PrizeId) + @"</fid:prizeId>       
                            </fid:PrizeSeenRequest>        
                        </soapenv:Body>
                    </soapenv:Envelope>";
        }

        /// <summary>
        /// Reached only once the success code was found; the reply carries nothing else.
        /// </summary>
        protected override PriceSeenRP HandleResonde(string responseString)
        {
            return new PriceSeenRP { AnswerCode = 0 };
        }
    }
}
