/*
 * Builds a SOAP request to change a customer's username and password, and reads the answer code
 * from the reply. Body writes the session id from the base request, the numeric customer id and
 * the two escaped credentials into the envelope. HandleResonde loads the reply without character
 * checking and reads the answer code from the first matching response element.
 */
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.BackOffice.Request
{
    public class ModifyUsernameAndPasswordRQ : BackOfficeRQ<bravovan.BackOffice.Response.ModifyUsernameAndPasswordRP>
    {
        public long CustomerId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public ModifyUsernameAndPasswordRQ() { }

        protected override string Body()
        {
            // The username and password are XML-escaped, so characters such as < or & inside them
            // cannot break the envelope. The customer id is written as a plain number.
            return string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                        <soapenv:Header/>
                        <soapenv:Body>  
                            <fid:ModifyUsernameAndPasswordRequest>
                                <fid:sessionID>{1}</fid:sessionID>    
                                <fid:customerId>{2}</fid:customerId>     
                                <fid:username>{3}</fid:username>      
                                <fid:password>{4}</fid:password>       
                            </fid:ModifyUsernameAndPasswordRequest>        
                        </soapenv:Body>
                    </soapenv:Envelope> ", Settings.BACK_OFFICE_NS, this.SessionID, CustomerId, SecurityElement.Escape(Username), SecurityElement.Escape(Password));
        }

        protected override bravovan.BackOffice.Response.ModifyUsernameAndPasswordRP HandleResonde(string responseString)
        {
            XDocument responseDocument;
            XmlReaderSettings settings = new XmlReaderSettings();
            // Turning off character checking lets the reply load even when it contains characters
            // that strict checking would reject.
            settings.CheckCharacters = false;
            using (var sReader = new System.IO.StringReader(responseString))
            using (var reader = XmlReader.Create(sReader, settings))
            {
                responseDocument = XDocument.Load(reader);
            }

            string nameSpace = "{" + Settings.BACK_OFFICE_NS + "}";

            // The response element is found by local name, while answerCode is looked up in the
            // back-office namespace. First throws when the reply has no response element, and
            // int.Parse throws when answerCode is missing or not numeric.
            bravovan.BackOffice.Response.ModifyUsernameAndPasswordRP rp = (from x in responseDocument.Descendants()
                                                                              where x.Name.LocalName == "ModifyUsernameAndPasswordResponse"
                                                                              select new bravovan.BackOffice.Response.ModifyUsernameAndPasswordRP
                                                                              {
                                                                                  AnswerCode = int.Parse(x.Element(nameSpace + "answerCode").Value),
                                                                              }).First<bravovan.BackOffice.Response.ModifyUsernameAndPasswordRP>();

            return rp;
        }

    }
}
