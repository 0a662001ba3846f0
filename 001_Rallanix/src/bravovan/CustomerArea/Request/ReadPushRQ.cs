/*
 * Body sends the session and IdMessage in a ReadPushRequest. HandleResonde turns the text of the
 * reply's ReadPushResponse element into the answer code.
 */
using bravovan.CustomerArea.Response;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Xml;

namespace bravovan.CustomerArea.Request
{
    public class ReadPushRQ : CustomerAreaRQ<ReadPushRP>
    {
        public long IdMessage { get; set; }

        public ReadPushRQ()
        {

        }

        protected override string Body()
        {
            // IdMessage is a long, so it is written as plain digits with no escaping. The session
            // uses a sessionID element.
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                        <soapenv:Header/>    
                        <soapenv:Body>
                            <fid:ReadPushRequest>
                                <fid:sessionID>{Session}</fid:sessionID>    
                                <fid:idMessage>{IdMessage}</fid:idMessage>     
                                </fid:ReadPushRequest>      
                        </soapenv:Body>
                    </soapenv:Envelope>";
        }

        protected override ReadPushRP HandleResonde(string responseString)
        {
            // Character checking is off so a reply holding characters not allowed in XML still
            // loads.
            var readerSettings = new XmlReaderSettings { CheckCharacters = false };

            XDocument xDocument;

            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
                {
                    xDocument = XDocument.Load(xmlReader);
                }
            }

            ReadPushRP respons = (from x in xDocument.Descendants() 
                                  where x.Name.LocalName == "ReadPushResponse"
                                  select new ReadPushRP
                                  {
                                      // x.Value joins the text of every descendant of
                                      // ReadPushResponse before parsing. A reply whose only text
                                      // is "0" yields 0, but "0" beside another child's "ok"
                                      // becomes "0ok", and int.Parse rejects that with
                                      // FormatException. First() throws when the element is
                                      // missing.
                                      AnswerCode = int.Parse(x.Value)
                                  }).First();
            return respons;
        }


    }
}
