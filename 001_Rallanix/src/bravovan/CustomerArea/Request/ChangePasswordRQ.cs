/*
 * Builds the SOAP body that sets a new password for the current session and reads the answer code
 * from the ChangePasswordResponse element. The inherited Send calls Body, posts it, and calls
 * HandleResonde only for replies containing the success code "0".
 */
using bravovan.CustomerArea.Response;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.CustomerArea.Request
{
    public class ChangePasswordRQ : CustomerAreaRQ<ChangePasswordRP>
    {
        public string Password { get; set; }
        public ChangePasswordRQ()
        {
        }

        protected override string Body()
        {
            // Password goes through SecurityElement.Escape, so a value like a<b&c is sent as
            // a&lt;b&amp;c.
            string xml = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                            <soapenv:Header/> 
                            <soapenv:Body>
                                <fid:ChangePasswordRequest>
                                    <fid:session>{Session}</fid:session>
                                    <fid:password>{SecurityElement.Escape(Password)}</fid:password>
                                </fid:ChangePasswordRequest>
                            </soapenv:Body>
                        </soapenv:Envelope>";
            return xml;
        }

        protected override ChangePasswordRP HandleResonde(string responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.CheckCharacters = false;
            using (StringReader stringReader = new System.IO.StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            // The braces are LINQ to XML's expanded-name form, so ns + "answerCode" converts to an
            // XName in the customer-area namespace, and Element ignores answerCode elements in any
            // other namespace.
            var ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            var changePassword = (from x in doc.Descendants()
                                  where x.Name.LocalName == "ChangePasswordResponse"
                                  select new ChangePasswordRP()
                                  {
                                      // Setting AnswerCode also fills Message from the shared
                                      // message map.
                                      AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                  }).First();

            return changePassword;
        }
    }
}
