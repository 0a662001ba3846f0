/*
 * Requests the prize category list for the session's customer, optionally paged, and maps the
 * reply into a GetPrizesCategoriesRP. Body builds the SOAP envelope and HandleResonde, called by
 * the CustomerAreaRQ base with the raw reply, parses it the same way as the other customer-area
 * requests. Each categoryList element becomes a PrizeCategory with its flags.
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
   /// The only filter is paging; the session comes from the base class.
   /// </summary>
   public class GetPrizesCategoriesRQ : CustomerAreaRQ<GetPrizesCategoriesRP>
   {
      /// <summary>
      /// Left null, no pagination element is sent and the service's default paging applies.
      /// </summary>
      public Pagination Pagination { get; set; }


      public GetPrizesCategoriesRQ() : base()
      {
         
      }

      /// <summary>
      /// The envelope holds only sessionID plus the optional pagination fragment, in that order.
      /// </summary>
      protected override string Body()
      {
         return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetPrizesCategoriesRequest>
                             <fid:sessionID>{Session}</fid:sessionID>
                             {(Pagination != null ? Pagination.toXMLString() : "")} 
                          </fid:GetPrizesCategoriesRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
      }

      /// <summary>
      /// The reply is parsed leniently about characters and projected from the first
      /// GetPrizesCategoriesResponse element found by local name.
      /// </summary>
      protected override GetPrizesCategoriesRP HandleResonde(string responseString)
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
         // Unlike the prize reply, description is read with .Value here, so a category without it
         // throws. Each category must have a flags element for First, but inside it a missing
         // enabled or outstandingPrizeCategory reads as false through the null-conditional
         // comparison. The reply's pagination is not read back.
         var returnData = xw.Descendants().Where(x => x.Name.LocalName.Equals("GetPrizesCategoriesResponse"))
                                          .Select(x => new GetPrizesCategoriesRP
                                          {
                                             AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                             CategoryList = x.Elements().Where(x1 => x1.Name.LocalName.Equals("categoryList")).Select(x1 => new PrizeCategory
                                             {
                                                Id = int.Parse(x1.Element(ns + "id").Value),
                                                Description = x1.Element(ns + "description").Value,
                                                IdFather = long.Parse(x1.Element(ns + "idFather").Value),
                                                Order = int.Parse(x1.Element(ns + "order").Value),
                                                ImageFile = x1.Element(ns + "imageFile")?.Value,
                                                Flags = x1.Elements().Where(x2 => x2.Name.LocalName.Equals("flags")).Select(x2 => new PrizeCategoryFlag {
                                                   Enabled = x2.Element(ns + "enabled")?.Value == "true",
                                                   OutstandingPrizeCategory = x2.Element(ns + "outstandingPrizeCategory")?.Value == "true",
                                                }).First()
                                             
                                             }).ToList()
                                          }).First();
                                          return returnData;
      }
   }
}
