/*
 * Asks the customer-area SOAP service for the catalogs the session's customer can see and maps the
 * reply into a GetCatalogsByCustomerRP. Body sends only the Session value. HandleResonde loads the
 * reply and finds GetCatalogsByCustomerResponse by local name anywhere in the document. It then
 * builds one Catalog per catalogs child, each with its first flags child as the CatalogFlag.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using Rallanix.WSClient.CustomerArea.Response;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class GetCatalogsByCustomerRQ : CustomerAreaRQ<GetCatalogsByCustomerRP>
    {
        /// <summary>
        /// GetCatalogsByCustomer, Este web service permite devolver la lista de catálogos que el cliente puede ver y su status
        /// </summary>
        public GetCatalogsByCustomerRQ() : base() { }

        protected override string Body()
        {
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetCatalogsByCustomerRequest>
                                 <fid:session>" + Session + @"</fid:session>
                              </fid:GetCatalogsByCustomerRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }
        protected override GetCatalogsByCustomerRP HandleResonde(string responseString)
        {
            XDocument doc;
            using (StringReader sr = new StringReader(responseString))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // Relaxes character checking so out-of-range character references do not stop the
                // load; XML that is not well-formed still throws XmlException.
                settings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            GetCatalogsByCustomerRP rp = (from x in doc.Descendants()
                                    where x.Name.LocalName == "GetCatalogsByCustomerResponse"
                                    select new GetCatalogsByCustomerRP()
                                    {
                                        // answerCode must be a direct child holding an int.
                                        // Catalogs are then taken only from direct children
                                        // (Elements, not Descendants) whose local name is
                                        // catalogs, in document order. If there are none, Catalogs
                                        // is an empty list rather than null.
                                        AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                        Catalogs =
                                        (
                                            from x1 in x.Elements()
                                            where x1.Name.LocalName == "catalogs"
                                            select new Rallanix.WSClient.Model.Catalog()
                                            {
                                                // Every catalog needs an id that parses as long, a
                                                // description and a flags child. A catalog without
                                                // flags makes First throw InvalidOperationException,
                                                // which fails the whole reply.
                                                Id = long.Parse(x1.Element(ns + "id").Value),
                                                Description = x1.Element(ns + "description").Value,
                                                Flags = (from x2 in x1.Elements()
                                                         where x2.Name.LocalName == "flags"
                                                         select new Rallanix.WSClient.Model.CatalogFlag()
                                                         {
                                                             // Only the exact text "true" sets Enable or
                                                             // Validate; "false", "TRUE" and an empty element all
                                                             // give false.
                                                             Enable = x2.Element(ns + "enable").Value == "true" ? true : false,
                                                             Validate = x2.Element(ns + "validate").Value == "true" ? true : false
                                                         }).First()
                                            }
                                        ).ToList()
                                    }).First();

            return rp;
        }
    }
}
