/*
 * Builds the SOAP envelope that asks the terminal service for its categories and turns the XML
 * reply into a GetCategoriesRP. Body writes the request text from the SessionID and optional
 * Pagination held on the object, and HandleResonde parses the matching response. TerminalRQ adds
 * the endpoint and the re-login retry.
 */
using Rallanix.WSClient.Terminal.Response;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms;
using Rallanix.WSClient.Model;
using bravovan.Model;
using bravovan;

namespace Rallanix.WSClient.Terminal.Request
{
    public class GetCategoriesRQ : TerminalRQ<GetCategoriesRP>
    {
        /// <summary>
        /// Optional; when it is null the interpolation renders nothing, so the request goes out
        /// without a pagination element.
        /// </summary>
        public Pagination Pagination { get; set; }
        public GetCategoriesRQ()
        {
        }

        protected override string Body()
        {
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.TERMINAL_AREA_NS}' xmlns:fid1='{bravovan.Settings.TERMINAL_AREA_NS2}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetCategoriesRequest>
                                 <fid:sessionID>{SessionID}</fid:sessionID>
                                 {Pagination?.toXMLString2()}
                              </fid:GetCategoriesRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }

        protected override GetCategoriesRP HandleResonde(String responseString)
        {
            XDocument xDocument;
            // Turning off character checking lets the reader load replies that contain characters
            // outside the XML allowed range instead of throwing.
            var settings = new XmlReaderSettings
            {
                CheckCharacters = false
            };
            using (var textReader = new StringReader(responseString))
            using (var xmlReader = XmlReader.Create(textReader, settings))
            {
                xDocument = XDocument.Load(xmlReader);
            }

            var ns2 = "{" + bravovan.Settings.TERMINAL_AREA_NS2 + "}";

            // Takes the first GetCategoriesResponse by local name, so its prefix does not matter,
            // but reads id, name and the flag values in the secondary namespace. A missing
            // response element, a category without flags, or a missing child element makes First
            // or Value throw. The two booleans are true only for the exact text "true", so "True"
            // or "1" give false.
            return xDocument.Descendants().Where(x => x.Name.LocalName == "GetCategoriesResponse").Select(x =>
                new GetCategoriesRP
                {
                    CategoryList = x.Elements().Where(x1 => x1.Name.LocalName == "category").Select(x1 =>
                        new Category
                        {
                            Id = int.Parse(x1.Element(ns2 + "id").Value),
                            Name = x1.Element(ns2 + "name").Value,
                            Flags = x1.Descendants().Where(x2 => x2.Name.LocalName == "flags").Select(x2 =>
                                new CategoryFlags
                                {
                                    Flags = long.Parse(x2.Element(ns2 + "flags").Value),
                                    SellerCategory = x2.Element(ns2 + "sellerCategory").Value == "true",
                                    DealerCategory = x2.Element(ns2 + "dealerCategory").Value == "true",
                                }).First()
                        }).ToList()
                }).First();
        }

    }
}
