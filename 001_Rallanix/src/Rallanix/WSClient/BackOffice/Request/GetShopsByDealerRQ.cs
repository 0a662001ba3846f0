/*
 * Builds the SOAP request that asks the back office for the shops tied to one dealer, and turns
 * the SOAP reply into a GetShopsByDealerRP. Body writes the envelope from the public properties
 * and the inherited SessionID, and adds the foreignId, dealerId and pagination elements only when
 * they are set. HandleResonde parses the reply text and finds the first GetShopsByDealerResponse
 * element. It maps that element's answer code, every shops entry and the first pagination block
 * into the result. A required element that is missing or not numeric makes the parse throw instead
 * of returning a partial result.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Rallanix.Common;
using Rallanix.WSClient.BackOffice.Response;
using Rallanix.WSClient.Model;
using bravovan;
using bravovan.BackOffice;
using bravovan.CustomerArea.Response;
using bravovan.Model;

namespace Rallanix.WSClient.BackOffice.Request
{
    public class GetShopsByDealerRQ : BackOfficeRQ<GetShopsByDealerRP>
    {
        public long CustomerId { get; set; }
        /// <summary>
        /// Optional: when null, the foreignId element is left out of the dealer block entirely, and
        /// DealerId below follows the same rule.
        /// </summary>
        public long? ForeignId { get; set; }
        public long? DealerId { get; set; }
        public long CampaignId { get; set; }
        public string Card { get; set; }
        /// <summary>
        /// Optional: when null, no pagination markup is sent; otherwise its own toXMLString
        /// supplies the markup.
        /// </summary>
        public Pagination Pagination { get; set; }

        #region Constructor

        public GetShopsByDealerRQ()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the template by interpolation. The namespace URIs go into the fid and fid1
        /// prefixes, and numbers are written with their default ToString text. Only Card goes
        /// through EscapeXml, because it is the one free-text value.
        /// </summary>
        protected override string Body()
        {
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.BACK_OFFICE_NS}' xmlns:fid1='{Settings.BACK_OFFICE_NS2}'>
                               <soapenv:Header/>
                               <soapenv:Body>
                                  <fid:GetShopsByDealerRequest>
                                     <fid:sessionID>{SessionID}</fid:sessionID>
                                     <fid:dealer>
                                        <fid1:customerId>{CustomerId}</fid1:customerId>
                                        {(ForeignId.HasValue ? $"<fid1:foreignId>{ForeignId.Value}</fid1:foreignId>" : "")}
                                        {(DealerId.HasValue ? $"<fid1:dealerId>{DealerId.Value}</fid1:dealerId>" : "")}
                                        <fid1:campaignId>{CampaignId}</fid1:campaignId>
                                        <fid1:card>{EscapeXml(Card)}</fid1:card>
                                     </fid:dealer>
                                     {(Pagination != null ? Pagination.toXMLString() : "")}
                                  </fid:GetShopsByDealerRequest>
                               </soapenv:Body>
                            </soapenv:Envelope>";
        }

        /// <summary>
        /// SecurityElement.Escape replaces the five XML special characters with entities, so a card
        /// of "A&lt;B&amp;C" becomes "A&amp;lt;B&amp;amp;C" and cannot break the markup. Null stays
        /// null, which interpolation writes as an empty card element.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }

        protected override GetShopsByDealerRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;
            var settings = new XmlReaderSettings();
            // With character checking off, the reader does not throw on characters that XML
            // forbids, so a reply carrying them still loads.
            settings.CheckCharacters = false;
            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }

            // Wrapping a URI in braces gives the expanded-name form, so ns + "answerCode" converts
            // to an XName in that namespace. The answer code lives in the first namespace, and the
            // shop and pagination fields live in the second.
            var ns = "{" + Settings.BACK_OFFICE_NS + "}";
            var ns2 = "{" + Settings.BACK_OFFICE_NS2 + "}";
            // The response element is matched by local name only, whatever its namespace. First
            // throws InvalidOperationException if the reply has no such element.
            var resp =
                (from x in xmlDoc.Descendants()
                    where x.Name.LocalName == "GetShopsByDealerResponse"
                    select new GetShopsByDealerRP
                    {
                        // A missing answerCode makes .Value throw NullReferenceException, and
                        // non-integer text makes int.Parse throw FormatException.
                        AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                        Shops = (from x1 in x.Descendants(ns + "shops")
                            select new Model.Shop
                            {
                                // Every shop must carry all of these children, since each is read
                                // with .Value and most go through Parse. Shops are gathered with
                                // Descendants, so a shops element at any depth below the response
                                // counts, and none at all gives an empty list.
                                Id = long.Parse(x1.Element(ns2 + "id").Value),
                                ForeignId = long.Parse(x1.Element(ns2 + "foreignId").Value),
                                Name = x1.Element(ns2 + "name").Value,
                                Description = x1.Element(ns2 + "description").Value,
                                CompanyName = x1.Element(ns2 + "companyName").Value,
                                Country = long.Parse(x1.Element(ns2 + "country").Value),
                                GeoLevel1 = long.Parse(x1.Element(ns2 + "geoLevel1").Value),
                                GeoLevel2 = long.Parse(x1.Element(ns2 + "geoLevel2").Value),
                                GeoLevel3 = long.Parse(x1.Element(ns2 + "geoLevel3").Value),
                                GeoLevel4 = long.Parse(x1.Element(ns2 + "geoLevel4").Value),
                                GeoLevel5 = long.Parse(x1.Element(ns2 + "geoLevel5").Value),
                                Address = x1.Element(ns2 + "address").Value,
                                GeoLat = Utilities.ConvertDouble(x1.Element(ns2 + "geoLat").Value),
                                GeoLong = Utilities.ConvertDouble(x1.Element(ns2 + "geoLong").Value),
                                ContactName = x1.Element(ns2 + "contactName").Value,
                                LocalCurrency = int.Parse(x1.Element(ns2 + "localCurrency").Value),
                                AddressNumber = x1.Element(ns2 + "addressNumber").Value,
                                Zip = x1.Element(ns2 + "zip").Value,
                                TaxNumber = x1.Element(ns2 + "taxNumber").Value,
                                Telephone = x1.Element(ns2 + "telephone").Value,
                                ContactTelephone = x1.Element(ns2 + "contactTelephone").Value,
                                ShopType = x1.Element(ns2 + "shopType").Value,
                                shopCategory1 = int.Parse(x1.Element(ns2 + "shopCategory1").Value),
                                shopCategory2 = int.Parse(x1.Element(ns2 + "shopCategory2").Value)
                            }).ToList(),
                        Pagination = (from x1 in x.Descendants()
                            where x1.Name.LocalName == "pagination"
                            select new Pagination()
                            {
                                // The pagination block is found by local name anywhere under the
                                // response, and its five counters are required integers. Because
                                // of First, a reply with no pagination element throws instead of
                                // leaving Pagination null.
                                InitLimit = int.Parse(x1.Element(ns2 + "initLimit").Value),
                                RowCount = int.Parse(x1.Element(ns2 + "rowCount").Value),
                                RecordsTotal = int.Parse(x1.Element(ns2 + "recordsTotal").Value),
                                ActualPage = int.Parse(x1.Element(ns2 + "actualPage").Value),
                                TotalPages = int.Parse(x1.Element(ns2 + "totalPages").Value)
                            }).First()
                    }).First();

            return resp;
        }

        #endregion
    }
}
