/*
 * Sends a SynchroRequest holding only kind and campaignId, with no session element. HandleResonde
 * returns the answer code and the session string found in the SynchroResponse.
 */
using Rallanix;
using bravovan.CustomerArea.Response;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Security;

namespace bravovan.CustomerArea.Request
{
    public class SynchroRQ : CustomerAreaRQ<SynchroRP>
    {
        public string Kind { get; set; }
        /// <summary>
        /// A long, written as plain digits; Kind, by contrast, is escaped.
        /// </summary>
        public long CampaignId { get; set; }

        public SynchroRQ() { }

        protected override string Body()
        {
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
            <soapenv:Header/>
                <soapenv:Body>
                    <fid:SynchroRequest>
                        <fid:kind>{SecurityElement.Escape(Kind)}</fid:kind>        
                        <fid:campaignId>{CampaignId}</fid:campaignId>             
                    </fid:SynchroRequest>              
                </soapenv:Body>
            </soapenv:Envelope>";
        }

        protected override SynchroRP HandleResonde(string responseString)
        {
            // Same loading path as the other requests: character checking off and both readers
            // disposed after XDocument.Load.
            var readerSettings = new XmlReaderSettings { CheckCharacters = false };

            XDocument xDocument;

            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
                {
                    xDocument = XDocument.Load(xmlReader);
                }
            }

            var ns = $"{{{Settings.CUSTOMER_AREA_NS}}}";

            SynchroRP resp = (from x in xDocument.Descendants()
                              where x.Name.LocalName == "SynchroResponse"
                              select new SynchroRP
                              {
                                  // These reads use .Value without ?., so a missing answerCode or
                                  // session element throws NullReferenceException rather than the
                                  // ArgumentNullException that int.Parse(null) would give. A
                                  // missing SynchroResponse makes First() throw.
                                  AnswerCode = Int32.Parse(x.Element(ns+"answerCode").Value),
                                  Session = x.Element(ns + "session").Value
                              }).First();
            return resp;
        }


    }
}
