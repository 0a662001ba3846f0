/*
 * Asks the customer-area service to resend a recovery code by sending the session, email and
 * mobile in one SOAP body. HandleResonde ignores the reply text and reports answer code 0.
 */
using Rallanix;
using Rallanix.WSClient.Model.Enum;
using bravovan.CustomerArea.Response;
using System.Security;

namespace bravovan.CustomerArea.Request
{
    public class ReSendRecoveryCodeToEmailRQ : CustomerAreaRQ<ReSendRecoveryCodeToEmailRP>
    {
        /// <summary>
        /// Email and Mobile are written as elements whatever their values, each passed through
        /// SecurityElement.Escape.
        /// </summary>
        public string Email { get; set; }
        public string Mobile { get; set; }

        public ReSendRecoveryCodeToEmailRQ() { }

        protected override string Body()
        {
            // Unlike the contact values, Session goes into the session element without escaping.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                        <soapenv:Header/> 
                        <soapenv:Body>  
                            <fid:ReSendRecoveryCodeToEmailRequest>   
                                <fid:session>" + Session + @"</fid:session>    
                                <fid:email>" + SecurityElement.Escape(Email) + @"</fid:email>     
                                <fid:mobile>" + SecurityElement.Escape(Mobile) + @"</fid:mobile>      
                            </fid:ReSendRecoveryCodeToEmailRequest>       
                        </soapenv:Body>
                    </soapenv:Envelope>";
        }

        /// <summary>
        /// Reached only once the success code was found; the reply carries nothing else.
        /// </summary>
        protected override ReSendRecoveryCodeToEmailRP HandleResonde(string responseString)
        {
            return new ReSendRecoveryCodeToEmailRP { AnswerCode = 0 };
        }
    }
}
