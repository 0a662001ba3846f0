/*
 * Sends a player ID to the customer-area service. Body writes the session, the escaped player ID,
 * the device and the status into a SendPlayerIdRequest. HandleResonde reads the namespaced
 * answerCode of the SendPlayerIdResponse.
 */
using Rallanix;
using bravovan.CustomerArea.Response;
using System.Xml.Linq;
using System.Linq;
using System.Xml;
using System.IO;
using System.Security;
using Rallanix.WSClient.Model.Enum;

namespace bravovan.CustomerArea.Request
{
    public class SendPlayerIdRQ : CustomerAreaRQ<SendPlayerIdRP>
    {
        public string PlayerId { get; set; }
        /// <summary>
        /// Sent as its underlying integer through the (int) cast, so renumbering the enum changes
        /// what the service receives.
        /// </summary>
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// Written as the plain int, with no range check here.
        /// </summary>
        public int Status { get; set; }

        public SendPlayerIdRQ() { }

        protected override string Body()
        {
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                <soapenv:Header/> 
                    <soapenv:Body>
                    <fid:SendPlayerIdRequest>
                        <fid:session>{Session}</fid:session>
                        <fid:playerId>{SecurityElement.Escape(PlayerId)}</fid:playerId>
                        <fid:device>{(int)DeviceType}</fid:device>
                        <fid:status>{Status}</fid:status>
                    </fid:SendPlayerIdRequest>       
                </soapenv:Body>
             </soapenv:Envelope>";
        }

        protected override SendPlayerIdRP HandleResonde(string responseString)
        {
            // Character checking is off so replies with characters illegal in XML still load.
            var readerSettings = new XmlReaderSettings { CheckCharacters = false };

            XDocument xDocument;

            using (var stringReader = new StringReader(responseString)) 
            {
                using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
                {
                    xDocument = XDocument.Load(xmlReader);
                }
            }

            // Expands to "{" + namespace + "}", so ns + "answerCode" is a namespace-qualified
            // XName.
            var ns = $"{{{Settings.CUSTOMER_AREA_NS}}}";

            SendPlayerIdRP resp = (from x in xDocument.Descendants()
                                   where x.Name.LocalName == "SendPlayerIdResponse"
                                   select new SendPlayerIdRP
                                   {
                                       // A missing answerCode child gives null, and int.Parse
                                       // throws ArgumentNullException. A missing
                                       // SendPlayerIdResponse makes First() throw
                                       // InvalidOperationException.
                                       AnswerCode = int.Parse(x.Element(ns+"answerCode")?.Value)
                                   }).First();
            return resp;
        }


    }
}
