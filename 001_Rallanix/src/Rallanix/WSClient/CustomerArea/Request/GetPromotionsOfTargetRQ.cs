/*
 * Asks the customer-area service for the promotions of the session's target filtered by a numeric
 * status, and maps the reply into a GetPromotionsOfTargetRP holding a list of Promotion objects.
 * Body builds the envelope and HandleResonde, called by the CustomerAreaRQ base, parses the first
 * GetPromotionsOfTargetResponse element.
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
   /// Has no paging; every matching promotion comes back in one reply.
   /// </summary>
   public class GetPromotionsOfTargetRQ : CustomerAreaRQ<GetPromotionsOfTargetRP>
   {
      /// <summary>
      /// Always sent, since it is not nullable; an instance whose Status is never set sends 0.
      /// </summary>
      public int Status { get; set; }

      public GetPromotionsOfTargetRQ() : base()
      {
         
      }

      protected override string Body()
      {
         // This request names the session element session, not sessionID as the prize and shop
         // requests do.
         return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetPromotionsOfTargetRequest>
                             <fid:session>{Session}</fid:session>
                             <fid:status>{Status}</fid:status>
                          </fid:GetPromotionsOfTargetRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
      }

      /// <summary>
      /// Loading mirrors the other requests: lenient character checking, whole document in memory,
      /// failures thrown.
      /// </summary>
      protected override GetPromotionsOfTargetRP HandleResonde(string responseString)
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
         // Each promotions child becomes a Promotion; id and description are required, while
         // summaryText, fullText and urlImage become null when absent. An empty list results when
         // the reply has no promotions elements.
         var returnData = xw.Descendants().Where(x => x.Name.LocalName.Equals("GetPromotionsOfTargetResponse"))
                                          .Select(x => new GetPromotionsOfTargetRP
                                          {
                                             AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                             Promotions = x.Elements().Where(x1 => x1.Name.LocalName.Equals("promotions")).Select(x1 => new Promotion
                                             {
                                                Id = long.Parse(x1.Element(ns + "id").Value),
                                                Description = x1.Element(ns + "description").Value,
                                                SummaryText = x1.Element(ns + "summaryText")?.Value,
                                                FullText = x1.Element(ns + "fullText")?.Value,
                                                UrlImage = x1.Element(ns + "urlImage")?.Value,
                                             }).ToList()

                                          }).First();
                                          return returnData;
      }
   }
}
