/*
 * Requests the shop list for a session with optional category, net and visibility filters and
 * paging, and maps the reply into a GetShopsRP. Body emits each filter element only when it has a
 * value, and HandleResonde reads the shops back with names in Settings.CUSTOMER_AREA_NS.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using bravovan.CustomerArea.Response;
using System.Linq;
using Rallanix;
using Rallanix.Extensions;
using System.Xml.Linq;
using bravovan.Model;


namespace bravovan.CustomerArea.Request
{
    public class GetShopsRQ : CustomerAreaRQ<GetShopsRP>
    {
        /// <summary>
        /// Each nullable filter is left out of the request entirely when null. For example,
        /// ShopCategory = 5 adds &lt;fid:shopCategory&gt;5&lt;/fid:shopCategory&gt;, while null
        /// adds nothing.
        /// </summary>
        public Int64? ShopCategory { get; set; }
        public Int64? NetId { get; set; }

        public bool? Visible { get; set; }

        public Pagination Pagination { get; set; }
        public GetShopsRQ()
        {

        }

        protected override string Body()
        {
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                        <soapenv:Header/> 
                        <soapenv:Body>  
                            <fid:GetShopsRequest>   
                            <fid:session>" + Session + @"</fid:session>
                            " + (ShopCategory.HasValue ? "<fid:shopCategory>" + ShopCategory.Value.ToString() + "</fid:shopCategory>" : "") + @"
                            " + (NetId.HasValue ? "<fid:netId>" + NetId.Value.ToString() + "</fid:netId>" : "") + @"
                            " + (Visible.HasValue ? "<fid:visible>" + Visible.Value.ToLowerString() + "</fid:visible>" : "") + @"
                            " + (Pagination != null ? Pagination.toXMLString() : "") + @"
                          </fid:GetShopsRequest>
                        </soapenv:Body>
                      </soapenv:Envelope>";
        }

        protected override GetShopsRP HandleResonde(string responseString)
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

            // First() throws when no GetShopsResponse element exists. Id and name are required for
            // every shop, so a shop without either throws, while a missing description leaves
            // Description null. A response with no shops children yields an empty list.
            return xmlDoc.Descendants().Where(x => x.Name.LocalName == "GetShopsResponse")
                .Select(x => new GetShopsRP
                {
                    AnswerCode = Int32.Parse(x.Element(ns + "answerCode").Value),
                    Shops = x.Elements(ns + "shops").Select(x1 => new Rallanix.WSClient.Model.Shop()
                    {
                        Id = Int64.Parse(x1.Element(ns + "id").Value),
                        Name = x1.Element(ns + "name").Value,
                        Description = x1.Element(ns + "description")?.Value
                    }).ToList()
                }).First();
        }
    }
}
