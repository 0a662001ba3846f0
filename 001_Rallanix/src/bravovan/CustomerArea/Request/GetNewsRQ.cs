/*
 * Requests the news items for the session, optionally paged, and turns the reply into a GetNewsRP
 * with its answer code and news list. Body and HandleResonde share Session, Pagination and the
 * Settings.CUSTOMER_AREA_NS namespace used to qualify each child element.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using bravovan.CustomerArea.Response;
using System.Linq;
using Rallanix;
using Rallanix.Common;
using System.Xml.Linq;
using bravovan.Model;


namespace bravovan.CustomerArea.Request
{
    public class GetNewsRQ : CustomerAreaRQ<GetNewsRP>
    {

        public Pagination Pagination { get; set; }
        public GetNewsRQ()
        {

        }

        protected override string Body()
        {
            // Pagination.toXMLString() is inserted only when Pagination is set; otherwise the
            // request carries just the session.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                            <soapenv:Header/> 
                            <soapenv:Body>  
                                <fid:GetNewsRequest>   
                                    <fid:session>" + Session + @"</fid:session>                
                                    " + (Pagination != null ? Pagination.toXMLString() : "") + @"                                    
                               </fid:GetNewsRequest>                                                   
                               </soapenv:Body>
                        </soapenv:Envelope> ";
        }

        protected override GetNewsRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;

            //Creamos un documento XML a partir de la respuesta
            var sr = new XmlReaderSettings { CheckCharacters = false };
            // With CheckCharacters off, characters outside the XML range in the reply do not stop
            // XDocument.Load.
            using (StringReader textReader = new StringReader(responseString))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, sr))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }
            //variable auxiliar para acceder al xml 
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";

            // Only direct news children of the response are read, so an empty list results when
            // there are none. Id, seen and seenCount are required and throw when missing. The text
            // fields become null when missing, and the three dates hand ParseDate a null value.
            // Seen is true only for the exact text "true".
            return xmlDoc.Descendants().Where(x => x.Name.LocalName == "GetNewsResponse")
                .Select(x => new GetNewsRP
                {
                    AnswerCode = Int32.Parse(x.Element(ns + "answerCode").Value),
                    News = x.Elements(ns + "news").Select(x1 => new Rallanix.WSClient.Model.News
                    {
                        Id = Int64.Parse(x1.Element(ns + "id").Value),
                        Title = x1.Element(ns + "title")?.Value,
                        SummaryText = x1.Element(ns + "summaryText")?.Value,
                        FullText = x1.Element(ns + "fullText")?.Value,
                        Image = x1.Element(ns + "image")?.Value,
                        IssuedDate = Utilities.ParseDate(x1.Element(ns + "issuedDate")?.Value),
                        ExpireDate = Utilities.ParseDate(x1.Element(ns + "expireDate")?.Value),
                        ViewDate = Utilities.ParseDate(x1.Element(ns + "viewDate")?.Value),
                        Seen = x1.Element(ns + "seen").Value == "true",
                        SeenCount = Int32.Parse(x1.Element(ns + "seenCount").Value)
                    }).ToList()
                }).First();
        }
    }
}
