/*
 * Builds a SOAP LockCardRequest naming a campaign, a customer and a card, and reads back only the
 * numeric answer code from the reply. Body fills a fixed template with the session, the two ids
 * and the escaped card, and always sends an empty notes element. HandleResonde loads the reply
 * with character checking turned off. It throws if no LockCardResponse element or no answerCode is
 * found.
 */
using System;
using System.Xml;
using System.IO;
using System.Security;
using System.Xml.Linq;
using System.Linq;
using Rallanix.WSClient.Terminal.Response;
using bravovan;

namespace Rallanix.WSClient.Terminal.Request
{
    public class LockCardRQ : TerminalRQ<LockCardRP>
    {
        public long CampaignID { get; set; }

        public long CustomerID { get; set; }

        public String Card { get; set; } 


        public LockCardRQ() : base()
        {
        }

        protected override string Body()
        {
            // Card is escaped with SecurityElement.Escape, and a null Card gives an empty card
            // element; SessionID and the two ids are inserted as they stand.
            string result = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:LockCardRequest>
                             <fid:sessionID>{1}</fid:sessionID>
                             <fid:campaignID>{2}</fid:campaignID>
                             <fid:customerID>{3}</fid:customerID>
                             <fid:card>{4}</fid:card>
                             <fid:notes></fid:notes>
                          </fid:LockCardRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>", Settings.TERMINAL_AREA_NS, this.SessionID, this.CampaignID, this.CustomerID, SecurityElement.Escape(this.Card));

            return result;
        }

        protected override LockCardRP HandleResonde(string responseString)
        {
            XDocument xmlResponse;

            var settings = new XmlReaderSettings
            {
                CheckCharacters = false,
            };

            using (StringReader reader = new StringReader(responseString))
            {
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    xmlResponse = XDocument.Load(xmlReader);
                }
            }

            var ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // The response is matched by local name, but answerCode must sit in the
            // TERMINAL_AREA_NS namespace. A non-numeric code throws FormatException.
            var response = (
                from x in xmlResponse.Descendants()
                where x.Name.LocalName.Equals("LockCardResponse")
                select new LockCardRP{ AnswerCode = int.Parse(x.Element(ns + "answerCode").Value) }
            ).First();
            return response;
        }
    }
}
