/*
 * Builds a SOAP request that asks the back office to generate a verification code for a customer,
 * and reads the answer code from the reply. Body fills the envelope with the session id from the
 * base request, the customer id, the device type and whichever of email and mobile are set.
 * HandleResonde loads the reply without character checking and takes the first response element
 * that matches.
 */
using System;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.BackOffice.Request
{
    public class GenVerifyCodeByCustomerRQ : BackOfficeRQ<bravovan.BackOffice.Response.GenVerifyCodeByCustomerRP>
    {
        public long CustomerID { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public short DeviceType { get; set; }
        public GenVerifyCodeByCustomerRQ() { }

        protected override string Body()
        {
            // The email and mobile elements are written only when their values are non-null, so an
            // empty string still produces an empty element. Both values are XML-escaped; for
            // example, "a&b" becomes "a&amp;b".
            return String.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                <soapenv:Header/>
                <soapenv:Body>
                    <fid:GenVerifyCodeByCustomerRequest>
                        <fid:sessionID>{1}</fid:sessionID>
                        <fid:customerID>{2}</fid:customerID>
                        {3}
                        {4}
                        <fid:deviceType>{5}</fid:deviceType>
                    </fid:GenVerifyCodeByCustomerRequest>        
                </soapenv:Body>
            </soapenv:Envelope>", Settings.BACK_OFFICE_NS, this.SessionID, CustomerID,
                Email != null ? "<fid:email>" + SecurityElement.Escape(Email) + "</fid:email>" : "",
                 Mobile != null ? "<fid:mobile>" + SecurityElement.Escape(Mobile) + "</fid:mobile>" : "",
                
                
                DeviceType);
        }

        protected override bravovan.BackOffice.Response.GenVerifyCodeByCustomerRP HandleResonde(string responseString)
        {
            XDocument responseDocument;
            XmlReaderSettings settings = new XmlReaderSettings();
            // With character checking off, the reader accepts characters it would otherwise reject
            // instead of throwing.
            settings.CheckCharacters = false;
            using (var sReader = new System.IO.StringReader(responseString))
            using (var reader = XmlReader.Create(sReader, settings))
            {
                responseDocument = XDocument.Load(reader);
            }
            string nameSpace = "{" + Settings.BACK_OFFICE_NS + "}";
            // The response element is matched by local name only, whatever prefix it uses, but
            // answerCode must be in the back-office namespace. First throws if no response element
            // exists. A missing answerCode throws NullReferenceException, and a non-numeric one
            // throws FormatException.
            bravovan.BackOffice.Response.GenVerifyCodeByCustomerRP rp = (from x in responseDocument.Descendants()
                                                                            where x.Name.LocalName == "GenVerifyCodeByCustomerResponse"
                                                                            select new bravovan.BackOffice.Response.GenVerifyCodeByCustomerRP
                                                                            {
                                                                                AnswerCode = int.Parse(x.Element(nameSpace + "answerCode").Value),
                                                                            }).First<bravovan.BackOffice.Response.GenVerifyCodeByCustomerRP>();

            return rp;
        }
    }
}
