/*
 * Fetches the shops tied to the session's seller or dealer, optionally paged, and maps the reply
 * into a GetShopsBySellerDealerRP. Body builds the SOAP envelope; HandleResonde, called by the
 * CustomerAreaRQ base, loads the reply and projects each shops element into a Shop with optional
 * behaviour flags.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using bravovan.Model;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Request
{
   /// <summary>
   /// The session comes from the base class; paging is the only input defined here.
   /// </summary>
   public class GetShopsBySellerDealerRQ : CustomerAreaRQ<GetShopsBySellerDealerRP>
   {
      /// <summary>
      /// Left null, no pagination element is written into the request.
      /// </summary>
      public Pagination Pagination { get; set; }


 

      public GetShopsBySellerDealerRQ() : base()
      {
         
      }

      protected override string Body()
      {
         // The envelope carries sessionID followed by the optional pagination fragment.
         return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetShopsBySellerDealerRequest>
                             <fid:sessionID>{Session}</fid:sessionID>
                             {(Pagination != null ? Pagination.toXMLString() : "")} 
                          </fid:GetShopsBySellerDealerRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
      }

      /// <summary>
      /// Parsing follows the shared pattern of the sibling requests, throwing if
      /// GetShopsBySellerDealerResponse is missing.
      /// </summary>
      protected override GetShopsBySellerDealerRP HandleResonde(string responseString)
      {
         XDocument xw;
         XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
         using (StringReader reader = new StringReader(responseString))
         {
            using (XmlReader xreader = XmlReader.Create(reader, settings))
            {
               xw = XDocument.Load(xreader);
            }
         }
         string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
         // Shops and behaviorFlags are matched by their namespace-qualified names, not by local
         // name, so elements in any other namespace are skipped. BehaviorFlags uses FirstOrDefault
         // and is null when a shop has none; inside it, isEnabled and visible are required and
         // read as true only for the exact text "true".
         var returnData = xw.Descendants().Where(x => x.Name.LocalName.Equals("GetShopsBySellerDealerResponse"))
                                          .Select(x => new GetShopsBySellerDealerRP
                                          {
                                             AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                             Shops = x.Elements(ns + "shops").Select(x1 => new Shop
                                             {
                                                Id = long.Parse(x1.Element(ns + "id").Value),
                                                Name = x1.Element(ns + "name").Value,
                                                Description = x1.Element(ns + "description")?.Value,
                                                BehaviorFlags = x1.Elements(ns + "behaviorFlags").Select(x2 => new BehaviorFlags {
                                                   IsEnabled = x2.Element(ns + "isEnabled").Value == "true",
                                                   Visible = x2.Element(ns + "visible").Value == "true",
                                                }).FirstOrDefault()
                                             }).ToList()
                                          }).First();
                                          return returnData;
      }
   }
}
