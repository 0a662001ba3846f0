/*
 * Builds the SOAP request that lists shops under optional filters, and parses the reply into a
 * GetShopsRP. Body writes the session id and then emits each filter element only when its nullable
 * property has a value, so an unset filter is absent from the request rather than empty.
 * HandleResonde loads the reply and takes the answer code from the first GetShopsResponse element.
 * It then turns each netsAndShops child into a Shop.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml;
using System.Xml.Linq;
using Rallanix.WSClient.Model;
using bravovan;
using bravovan.BackOffice;
using bravovan.CustomerArea.Response;
using bravovan.Model;

namespace Rallanix.WSClient.BackOffice.Request
{
    public class GetShopsRQ : BackOfficeRQ<GetShopsRP>
    {
        /// <summary>
        /// A null filter is left out of the request, and the same holds for NetId, ShopGroupId,
        /// Enabled and Visible.
        /// </summary>
        public long? CategoryId { get; set; }
        public long? NetId { get; set; }
        public long? ShopGroupId { get; set; }
        /// <summary>
        /// Booleans are written with XmlConvert.ToString, which gives the lowercase "true" or
        /// "false" that XML Schema expects, where bool.ToString would give "True".
        /// </summary>
        public bool? Enabled { get; set; }
        public bool? Visible { get; set; }
       
        private Pagination Pagination { get; set; }

        #region Constructor

        public GetShopsRQ()
        {
        }

        #endregion

        #region Methods

        protected override string Body()
        {
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.BACK_OFFICE_NS}' xmlns:fid1='{Settings.BACK_OFFICE_NS2}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetShopsRequest>
                                 <fid:sessionId>{SessionID}</fid:sessionId>
                                 {(CategoryId.HasValue ? $"<fid:categoryId>{CategoryId.Value}</fid:categoryId>" : "")}
                                 {(NetId.HasValue ? $"<fid:netId>{NetId.Value}</fid:netId>" : "")}
                                 {(ShopGroupId.HasValue ? $"<fid:shopGroupId>{ShopGroupId.Value}</fid:shopGroupId>" : "")}
                                 {(Enabled.HasValue ? $"<fid:enabled>{XmlConvert.ToString(Enabled.Value)}</fid:enabled>" : "")}
                                 {(Visible.HasValue ? $"<fid:visible>{XmlConvert.ToString(Visible.Value)}</fid:visible>" : "")}
                                 {(Pagination != null ? Pagination.toXMLString() : "")}
                              </fid:GetShopsRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }

        protected override GetShopsRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;
            var settings = new XmlReaderSettings();
            // Turning off character checking lets the reply load even when it holds characters XML
            // does not allow.
            settings.CheckCharacters = false;
            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }

            var ns = "{" + Settings.BACK_OFFICE_NS + "}";
            var ns2 = "{" + Settings.BACK_OFFICE_NS2 + "}";
            var resp =
                (from x in xmlDoc.Descendants()
                    where x.Name.LocalName == "GetShopsResponse"
                    select new GetShopsRP
                    {
                        // The answer code is required: a missing element or non-integer text
                        // throws.
                        AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                        Shops = (from x1 in x.Elements(ns + "netsAndShops")
                            select new Model.Shop
                            {
                                // Only direct netsAndShops children of the response are read,
                                // because Elements does not search deeper. Description and Address
                                // use ?. and become null when absent, while id, name and the three
                                // geo levels must be present or the read throws.
                                Id = long.Parse(x1.Element(ns2 + "id").Value),
                                Name = x1.Element(ns2 + "name").Value,
                                Description = x1.Element(ns2 + "description")?.Value,
                                Address = x1.Element(ns2 + "address")?.Value,
                                GeoLevel1 = long.Parse(x1.Element(ns2 + "geoLevel1").Value),
                                GeoLevel2 = long.Parse(x1.Element(ns2 + "geoLevel2").Value),
                                GeoLevel3 = long.Parse(x1.Element(ns2 + "geoLevel3").Value),
                            }).ToList()
                    }).First();

            return resp;
        }

        #endregion
    }
}
