/*
 * Requests the push messages sent for the session between two dates, optionally paged, and maps
 * the reply into a GetMessageSendPushRP. The result holds a message list and any pagination the
 * service returns. Body serializes DateFrom, DateTo and Pagination, and HandleResonde reads the
 * reply in the same Settings.CUSTOMER_AREA_NS namespace.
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
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Request
{
    public class GetMessageSendPushRQ : CustomerAreaRQ<GetMessageSendPushRP>
    {

        /// <summary>
        /// Both dates are always written to the request. Left unset, they hold default(DateTime),
        /// which is then what DateFormat receives.
        /// </summary>
        public DateTime DateFrom, DateTo;
        public Pagination Pagination;
        public GetMessageSendPushRQ()
        {

        }

        protected override string Body()
        {
            // The session goes in a sessionID element here rather than the session element used by
            // the other requests, and the pagination block is emitted only when Pagination is set.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                            <soapenv:Header/> 
                            <soapenv:Body>  
                                <fid:GetMessageSendPushRequest>   
                                    <fid:sessionID>" + Session + @"</fid:sessionID>    
                                    <fid:dateFrom>" + Utilities.DateFormat(DateFrom) + @"</fid:dateFrom>    
                                    <fid:dateTo>" + Utilities.DateFormat(DateTo) + @"</fid:dateTo>      
                                    " + (Pagination != null ? Pagination.toXMLString() : "") + @"
                                </fid:GetMessageSendPushRequest>                    
                       </soapenv:Body>
                     </soapenv:Envelope> ";
        }

        protected override GetMessageSendPushRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;

            //Creamos un documento XML a partir de la respuesta
            var sr = new XmlReaderSettings { CheckCharacters = false };
            // With CheckCharacters off, characters outside the XML range in the reply do not fail
            // the load.
            using (StringReader textReader = new StringReader(responseString))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, sr))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }
            //variable auxiliar para acceder al xml 
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";

            // Every messageSend field is read without ?., so a message missing any of id, subject,
            // body, promotionId, newId, status or sendingDate throws NullReferenceException; zero
            // messages give an empty list. Pagination is searched at any depth under the response
            // and is null when absent. Its own children, including InitLimit with that exact
            // casing, are all required.
            return xmlDoc.Descendants().Where(x1 => x1.Name.LocalName == "GetMessageSendPushResponse")
                .Select(x => new GetMessageSendPushRP
                {
                    AnswerCode = Int32.Parse(x.Element(ns + "answerCode").Value),
                    MessageSendList = x.Elements(ns + "messageSend").Select(x1 => new MessageSend
                    {
                        Id = Int64.Parse(x1.Element(ns + "id").Value),
                        Subject = x1.Element(ns + "subject").Value,
                        Body = x1.Element(ns + "body").Value,
                        PromotionId = Int64.Parse(x1.Element(ns + "promotionId").Value),
                        NewId = Int64.Parse(x1.Element(ns + "newId").Value),
                        Status = Int16.Parse(x1.Element(ns + "status").Value),
                        SendingDate = Utilities.ParseDate(x1.Element(ns + "sendingDate").Value)
                    }).ToList(),
                    Pagination = x.Descendants().Where(x1 => x1.Name.LocalName == "pagination").Select(x1 => new Pagination
                    {
                        InitLimit = Int32.Parse(x1.Element(ns + "InitLimit").Value),
                        RowCount = Int32.Parse(x1.Element(ns + "rowCount").Value),
                        RecordsTotal = Int32.Parse(x1.Element(ns + "recordsTotal").Value),
                        ActualPage = Int32.Parse(x1.Element(ns + "actualPage").Value),
                        TotalPages = Int32.Parse(x1.Element(ns + "totalPages").Value),
                    }).FirstOrDefault()
                }).First();
        }
    }
}
