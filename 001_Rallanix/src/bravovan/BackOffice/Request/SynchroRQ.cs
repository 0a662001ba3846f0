/*
 * Builds the synchronisation SOAP request and parses the reply into an answer code and a session
 * id. Unlike requests that write a session id into the envelope, the body carries only a kind
 * value. HandleResonde reads the first matching response element after loading the reply without
 * character checking.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.BackOffice.Request
{
    public class SynchroRQ : BackOfficeRQ<bravovan.BackOffice.Response.SynchroRP>
    {
        /// <summary>
        /// The default comes from configuration when the request is constructed, and it can be
        /// replaced before Body is called.
        /// </summary>
        public string Kind { get; set; } = Rallanix.Configuration.Configuration.Instance.BackOfficeKind;
        public SynchroRQ() { }

        protected override string Body()
        {
            // The kind value is concatenated directly between the kind tags.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.BACK_OFFICE_NS + @"'>
            <soapenv:Header/>
                <soapenv:Body>
                    <fid:SynchroRequest>   
                        <fid:kind>" + Kind + @"</fid:kind>                                
                    </fid:SynchroRequest> 
                </soapenv:Body>
            </soapenv:Envelope>";
        }

        protected override bravovan.BackOffice.Response.SynchroRP HandleResonde(string responseString)
        {
            XDocument responseDocument;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            using (var sReader = new System.IO.StringReader(responseString))
            using (var reader = XmlReader.Create(sReader, settings))
            {
                responseDocument = XDocument.Load(reader);
            }

            string nameSpace = "{" + Settings.BACK_OFFICE_NS + "}";

            // Both answerCode and sessionId must be present in the back-office namespace; if
            // either is missing, reading its Value throws. A reply with no SynchroResponse element
            // makes First throw.
            bravovan.BackOffice.Response.SynchroRP rp = (from x in responseDocument.Descendants()
                                                            where x.Name.LocalName == "SynchroResponse"
                                                            select new bravovan.BackOffice.Response.SynchroRP
                                                            {
                                                                AnswerCode = int.Parse(x.Element(nameSpace + "answerCode").Value),
                                                                SessionId = x.Element(nameSpace + "sessionId").Value,
                                                            }).First<bravovan.BackOffice.Response.SynchroRP>();

            return rp;
        }
    }
}
