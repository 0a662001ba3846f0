/*
 * Requests the list of countries from the customer-area SOAP service, optionally paged, and maps
 * the reply into a GetCountryRP. The result holds the countries and the paging state the server
 * reports. Body adds the Pagination block only when the property is set. HandleResonde reads every
 * countries element under the response and the first pagination element.
 */
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using bravovan.Model;
using Rallanix.WSClient.CustomerArea.Response;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class GetCountryRQ : CustomerAreaRQ<GetCountryRP>
    {
        /// <summary>
        /// Optional. If it is left null, the request carries no paging element at all. When it is
        /// set, the text from its toXMLString is placed right after the session element.
        /// </summary>
        public Pagination Pagination { get; set; }

        /// <summary>
        /// GetCountry, Este web service permite devolver la lista de países disponibles
        /// </summary>
        public GetCountryRQ() : base() { }

        protected override string Body()
        {
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetCountriesRequest>
                                 <fid:session>" + Session + @"</fid:session>
                                 " + (Pagination is null? "" : Pagination.toXMLString()) + @"
                              </fid:GetCountriesRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }
        protected override GetCountryRP HandleResonde(string responseString)
        {
            XDocument doc;
            using (StringReader sr = new StringReader(responseString))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            GetCountryRP rp = (from x in doc.Descendants()
                               where x.Name.LocalName == "GetCountriesResponse"
                               select new GetCountryRP()
                               {
                                   // Countries are collected with Descendants on the namespaced
                                   // name, so countries elements at any depth under the response
                                   // count, and none at all gives an empty list. Each one needs an
                                   // id that parses as long and a name.
                                   AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                   Countries =
                                   (
                                       from x1 in x.Descendants(ns + "countries")
                                       select new Rallanix.WSClient.Model.Country()
                                       {
                                           Id = long.Parse(x1.Element(ns + "id").Value),
                                           Name = x1.Element(ns + "name").Value
                                       }
                                   ).ToList(),
                                   Pagination =
                                   (
                                       from x1 in x.Descendants()
                                       where x1.Name.LocalName == "pagination"
                                       select new Pagination()
                                       {
                                           // The reply must contain a pagination element somewhere
                                           // under the response, even when the request sent none,
                                           // or First throws InvalidOperationException. The first
                                           // value is read from InitLimit with a capital I, while
                                           // the other four are camel case; all five go through
                                           // int.Parse.
                                           InitLimit = int.Parse(x1.Element(ns + "InitLimit").Value),
                                           RowCount = int.Parse(x1.Element(ns + "rowCount").Value),
                                           RecordsTotal = int.Parse(x1.Element(ns + "recordsTotal").Value),
                                           ActualPage = int.Parse(x1.Element(ns + "actualPage").Value),
                                           TotalPages = int.Parse(x1.Element(ns + "totalPages").Value)

                                       }
                                   ).First()
                               }).First();

            return rp;
        }
    }
}
