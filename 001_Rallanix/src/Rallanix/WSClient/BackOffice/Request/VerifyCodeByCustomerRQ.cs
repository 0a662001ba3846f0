/*
 * Sends a customer ID and a verification code to the back-office service and reads back only the
 * numeric answer code. Body fills a SOAP template that also carries the inherited SessionID.
 * HandleResonde parses the reply and maps VerifyCodeByCustomerResponse into a
 * VerifyCodeByCustomerRP.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Security;
using bravovan.BackOffice;
using Rallanix.WSClient.BackOffice.Response;

namespace Rallanix.WSClient.BackOffice.Request
{
   public class VerifyCodeByCustomerRQ : BackOfficeRQ<VerifyCodeByCustomerRP>
   {
      public long CustomerID { get; set; }
      public string VerificationCode { get; set; }

      public VerifyCodeByCustomerRQ()
      {
      }

      protected override String Body()
      {
         // Only VerificationCode is XML-escaped here. CustomerID is a long and prints as digits.
         return String.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:VerifyCodeByCustomerRequest>
                                 <fid:sessionID>{1}</fid:sessionID>
                                 <fid:customerID>{2}</fid:customerID>
                                 <fid:verificationCode>{3}</fid:verificationCode>
                              </fid:VerifyCodeByCustomerRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>",
                              bravovan.Settings.BACK_OFFICE_NS,
                              this.SessionID,
                              this.CustomerID,
                              SecurityElement.Escape(this.VerificationCode)
                        );
      }

      protected override VerifyCodeByCustomerRP HandleResonde(String responseString)
      {
         XDocument doc;
         XmlReaderSettings settings = new XmlReaderSettings();
         // Turning off character checking lets replies with characters invalid in XML 1.0 load
         // without an exception.
         settings.CheckCharacters = false;
         using (StringReader str = new StringReader(responseString)) {
            using (XmlReader reader = XmlReader.Create(str, settings)) {
               doc = XDocument.Load(reader);
            }
         }
         // The "{namespace}" prefix builds an expanded XML name, so answerCode must sit in the
         // back-office namespace. An unqualified answerCode would not match, and reading .Value
         // would then throw.
         String ns = "{" + bravovan.Settings.BACK_OFFICE_NS + "}";
         VerifyCodeByCustomerRP rp = doc.Descendants()
                  .Where(x => x.Name.LocalName == "VerifyCodeByCustomerResponse")
                  .Select(x => new VerifyCodeByCustomerRP()
                  {
                     AnswerCode = int.Parse(x.Element(ns + "answerCode").Value)
                  }).First();
         return rp;
      }
   }
}
