/*
 * Sends a ReadNewsRequest that names one news item by IdNews within the session, and reads back
 * only the answer code from the ReadNewsResponse element.
 */
using bravovan.CustomerArea;
using System;
using bravovan.Model;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// IdNews is a non-nullable long, so an unset value is sent as 0 rather than left out.
    /// </summary>
    public class ReadNewsRQ : CustomerAreaRQ<Response.ReadNewsRP>
    {
        //[In] long (required)
        public long IdNews { get; set; }

        public ReadNewsRQ()
        {

        }

        protected override String Body()
        {
            string msgRQ = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:ReadNewsRequest>
                                 <fid:sessionID>{1}</fid:sessionID>
                                 <fid:idNews>{2}</fid:idNews>
                              </fid:ReadNewsRequest>
                           </soapenv:Body>
                    </soapenv:Envelope>",
                    bravovan.Settings.CUSTOMER_AREA_NS, 
                    Session,
                    IdNews);

            return msgRQ;
        }

        protected override Response.ReadNewsRP HandleResonde(String responseString)
        {
            XDocument xmlAnswer;
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader s = new StringReader(responseString))
            using (XmlReader r = XmlReader.Create(s, settings))
                xmlAnswer = XDocument.Load(r);

            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // The response element is matched by local name in any namespace, and First throws
            // InvalidOperationException when it is absent. A missing answerCode makes Int32.Parse
            // throw ArgumentNullException.
            Response.ReadNewsRP response = xmlAnswer.Descendants()
                                          .Where(x => x.Name.LocalName == "ReadNewsResponse")
                                          .Select(x => new Response.ReadNewsRP()
                                          {
                                              AnswerCode = Int32.Parse(x.Element(ns + "answerCode")?.Value),
                                          }).First();

            return response;
        }
    }
}
