/*
 * Builds a SOAP request asking the customer-area service for the prizes available to the session's
 * customer, optionally narrowed by catalog, prize, category, enabled state, code and balance use,
 * and turns the XML reply into a GetPrizesByCustomerRP. The base class CustomerAreaRQ supplies
 * Session and calls the two overrides: Body produces the envelope text sent to the service, and
 * HandleResonde receives the raw reply string. Parsing locates the response element by local name,
 * then reads each prizeList child into a PrizeCustomer with its category, flags, images and
 * promotion. Nothing is shared between the two overrides except the properties set before sending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using bravovan.Model;
using Rallanix.Common;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Request
{
   /// <summary>
   /// One instance carries the filters for one call; the type argument fixes what HandleResonde
   /// must return.
   /// </summary>
   public class GetPrizesByCustomerRQ : CustomerAreaRQ<GetPrizesByCustomerRP>
   {
      /// <summary>
      /// Each nullable filter is optional: when it is null, Body writes no element for it, so the
      /// service sees the filter as absent rather than as zero or false.
      /// </summary>
      public long? CatalogId { get; set; }
      public long? PrizeID { get; set; }
      public long? CategoryId { get; set; }
      public bool? PrizeEnabled { get; set; }
      public string PrizeCode { get; set; }
      public bool? UseBalanceCustomer { get; set; }
      /// <summary>
      /// Serialized by its own toXMLString and inserted as is; the reply's pagination block is
      /// parsed back into a fresh Pagination on the response, not into this one.
      /// </summary>
      public Pagination Pagination { get; set; }


      public GetPrizesByCustomerRQ() : base()
      {
         
      }

      /// <summary>
      /// Elements are always emitted in the fixed order sessionID, catalogId, prizeID, categoryId,
      /// prizeEnabled, prizeCode, useBalanceCustomer, pagination, skipping unset ones; only
      /// sessionID is unconditional.
      /// </summary>
      protected override string Body()
      {
         // Values are interpolated without XML escaping, so a PrizeCode holding characters such as
         // < or & changes the envelope itself. Bools are written as the lowercase true or
         // false used by XML Schema.
         return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetPrizesByCustomerRequest>
                                 <fid:sessionID>{Session}</fid:sessionID>
                                 {(CatalogId.HasValue ? $"<fid:catalogId>{CatalogId.Value}</fid:catalogId>" : "")}
                                 {(PrizeID.HasValue ? $"<fid:prizeID>{PrizeID.Value}</fid:prizeID>" : "")}
                                 {(CategoryId.HasValue ? $"<fid:categoryId>{CategoryId.Value}</fid:categoryId>" : "")}
                                 {(PrizeEnabled.HasValue ? $"<fid:prizeEnabled>{XmlConvert.ToString(PrizeEnabled.Value)}</fid:prizeEnabled>" : "")}
                                 {(PrizeCode != null ? "<fid:prizeCode>" + PrizeCode + "</fid:prizeCode>" : "")}
                                 {(UseBalanceCustomer.HasValue ? $"<fid:useBalanceCustomer>{XmlConvert.ToString(UseBalanceCustomer.Value)}</fid:useBalanceCustomer>" : "")}
                                 {(Pagination != null ? Pagination.toXMLString() : "")}
                              </fid:GetPrizesByCustomerRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
      }

      /// <summary>
      /// Loads the whole reply into an XDocument and projects the first GetPrizesByCustomerResponse
      /// element into the result; any parse or lookup failure propagates as an exception instead of
      /// producing a partial result.
      /// </summary>
      protected override GetPrizesByCustomerRP HandleResonde(string responseString)
      {
         XDocument xw;
         // With CheckCharacters off, the reader does not reject characters that fall outside the
         // XML character range, so such text in prize names or descriptions still loads.
         XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
         using (StringReader reader = new StringReader(responseString))
         {
            using (XmlReader xreader = XmlReader.Create(reader, settings))
            {
               // The readers are disposed after loading; the XDocument holds the full tree in
               // memory from here on.
               xw = XDocument.Load(xreader);
            }
         }
         // Wrapping the namespace in braces gives the expanded-name form, so ns + "id" converts
         // implicitly to an XName in the service namespace for Element lookups.
         string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";

         // The response element is found by local name at any depth, so the SOAP wrapper and its
         // prefix do not matter, and First throws when it is missing. Fields read with .Value must
         // be present and parse, or a null-reference or format exception ends parsing; fields read
         // with ?.Value become null. Only the first category and first promotion are kept, with an
         // empty PrizeCategory or null when absent; flags must exist. Each otherImages entry needs
         // orderImage for int.Parse. Flag text must equal "true" exactly, so "True" or "1" reads
         // as false. Pagination is searched among all descendants and is null if none.
         var returnData = xw.Descendants().Where(x => x.Name.LocalName.Equals("GetPrizesByCustomerResponse"))
                                          .Select(x => new GetPrizesByCustomerRP
                                          {
                                             AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                             PrizeList = x.Elements().Where(x1 => x1.Name.LocalName.Equals("prizeList")).Select(x1 => new PrizeCustomer
                                             {
                                                Id = int.Parse(x1.Element(ns + "id").Value),
                                                Name = x1.Element(ns + "name")?.Value,
                                                Description = x1.Element(ns + "description")?.Value,
                                                Points = Utilities.ConvertDouble(x1.Element(ns + "points").Value),
                                                Brand = x1.Element(ns + "mark")?.Value,
                                                MoneyValue = Utilities.ConvertDouble(x1.Element(ns + "moneyValue").Value),
                                                Stock = int.Parse(x1.Element(ns + "stock").Value),
                                                MaxToExchange = int.Parse(x1.Element(ns + "maxToExchange").Value),
                                                PrizeCode = x1.Element(ns + "prizeCode")?.Value,
                                                Category = x1.Element(ns + "category") != null ? x1.Elements().Where(x2 => x2.Name.LocalName.Equals("category")).Select(x2 => new PrizeCategory{
                                                   Id= int.Parse(x2.Element(ns + "id").Value),
                                                   Description = x2.Element(ns + "description")?.Value,
                                                   IdFather = long.Parse(x2.Element(ns + "idFather").Value),
                                                   Order = int.Parse(x2.Element(ns + "order").Value),
                                                   ImageFile = x2.Element(ns + "imageFile")?.Value
                                                }).First(): new PrizeCategory(),
                                                Flags = x1.Elements().Where(x2 => x2.Name.LocalName.Equals("flags")).Select(x2 => new CustomerPrizeFlag {
                                                   Enabled = x2.Element(ns + "enabled").Value == "true",
                                                   MixedPayment = x2.Element(ns + "mixedPayment").Value == "true",
                                                   OnlyMoneyToPay = x2.Element(ns + "onlyMoneyToPay").Value == "true",
                                                   OutstandingPrize = x2.Element(ns + "outstandingPrize").Value == "true",
                                                }).First(),
                                                PathImage = x1.Element(ns + "pathImage")?.Value,
                                                PathImageAbsolute = x1.Element(ns + "pathImageAbsolute")?.Value,
                                                IssueDate = Utilities.ParseDate(x1.Element(ns + "issueDate").Value),
                                                ForeignId = Utilities.ConvertDouble(x1.Element(ns + "foreignId").Value),
                                                IdCatalog = long.Parse(x1.Element(ns + "idCatalog").Value),
                                                MinimunPointsEP = Utilities.ConvertDouble(x1.Element(ns + "minimunPointsEP").Value),
                                                ShippingCostLocal = Utilities.ConvertDouble(x1.Element(ns + "shippingCostLocal").Value),
                                                ShippingCostForeign = Utilities.ConvertDouble(x1.Element(ns + "shippingCostForeign").Value),
                                                SuggestedRetailPrice = Utilities.ConvertDouble(x1.Element(ns + "suggestedRetailPrice").Value),
                                                CurrencyId = long.Parse(x1.Element(ns + "currencyId").Value),
                                                CurrencySymbol = x1.Element(ns + "currencySymbol")?.Value,
                                                TermsAndConditions = x1.Element(ns + "termsAndConditions")?.Value,
                                                AvgQualification = Utilities.ConvertDouble(x1.Element(ns + "avgQualification").Value),
                                                OtherImages = x1.Element(ns + "otherImages") != null ? x1.Elements(ns + "otherImages").Select(x2 => new OtherImage {
                                                   PathImage = x2.Element(ns + "pathImage")?.Value,
                                                   PathImageAbsolute = x2.Element(ns + "pathImageAbsolute")?.Value,
                                                   Order = int.Parse(x2.Element(ns + "orderImage")?.Value)
                                                }).ToList() : new List<OtherImage>(),
                                                Promotion = x1.Elements(ns + "promotions").Any() ? x1.Elements().Where(x2 => x2.Name.LocalName.Equals("promotions")).Select(x2 => new PrizePromotion{
                                                   Id = long.Parse(x2.Element(ns + "promotionID").Value),
                                                   Kind = long.Parse(x2.Element(ns + "promotionPrizes").Element(ns + "kind").Value),
                                                   PromotionValue = Utilities.ConvertDouble(x2.Element(ns + "promotionPrizes").Element(ns + "valuePrize").Value)
                                                }).First() : null
                                             }).ToList(),
                                             Pagination = x.Descendants().Where(x1 => x1.Name.LocalName.Equals("pagination")).Select(x1 => new Pagination
                                             {
                                                InitLimit = int.Parse(x1.Element(ns + "InitLimit").Value),
                                                RowCount = int.Parse(x1.Element(ns + "rowCount").Value),
                                                RecordsTotal = int.Parse(x1.Element(ns + "recordsTotal").Value),
                                                ActualPage = int.Parse(x1.Element(ns + "actualPage").Value),
                                                TotalPages = int.Parse(x1.Element(ns + "totalPages").Value)
                                             }).FirstOrDefault()

                                          }).First();
                                          // The returned object is never null, since First throws
                                          // rather than returning a default.
                                          return returnData;
      }
   }
}
