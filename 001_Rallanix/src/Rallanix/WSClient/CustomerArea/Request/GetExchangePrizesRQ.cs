/*
 * Builds a SOAP envelope for the GetExchangedPrizesRequest operation from optional filters and
 * paging, and turns the XML reply into a GetExchangePrizesRP holding the answer code, a nested
 * prize tree and paging data. Body reads only the public properties plus the session and namespace
 * setting, and HandleResonde reads only the string it is given, so the two share no state. Child
 * elements are matched by full name in the customer area namespace, while the response and
 * pagination elements are found by local name in any namespace.
 */
using System;
using System.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
   /// <summary>
   /// The generic argument ties this request to the GetExchangePrizesRP type that HandleResonde
   /// returns.
   /// </summary>
   public class GetExchangePrizesRQ: bravovan.CustomerArea.CustomerAreaRQ<Rallanix.WSClient.CustomerArea.Response.GetExchangePrizesRP>
  {
        /// <summary>
        /// Null leaves the matching element out of the request entirely; a value is written through
        /// Utilities.DateFormat.
        /// </summary>
        public DateTime? DeliverDateFrom {set; get;}
        /// <summary>
        /// Same rule as DeliverDateFrom: null omits deliverDateTo.
        /// </summary>
        public DateTime? DeliverDateTo {set; get;}
        /// <summary>
        /// Null omits pendingReviews; any value, including 0, is sent as its integer text.
        /// </summary>
        public int? PendingReviews {set; get;}
        /// <summary>
        /// Null sends no pagination block; otherwise its own toXMLString output is placed inside
        /// the request element.
        /// </summary>
        public bravovan.Model.Pagination Pagination { get; set; }
        
        /// <summary>
        /// Returns the complete envelope text, with the session first inside the request element,
        /// then the filters in fixed order, then paging.
        /// </summary>
        protected override string Body()
            {
                // Each optional part becomes either a full element or an empty string, so absent
                // filters leave only whitespace. Example: DeliverDateFrom set, DeliverDateTo null
                // and PendingReviews 0 yields a deliverDateFrom element and
                // <fid:pendingReviews>0</fid:pendingReviews>, with no deliverDateTo.
                return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetExchangedPrizesRequest>
                             <fid:session>{Session}</fid:session>
                            {(DeliverDateFrom.HasValue ? "<fid:deliverDateFrom>" + Rallanix.Common.Utilities.DateFormat(DeliverDateFrom.Value) + "</fid:deliverDateFrom>" : "")}
                            {(DeliverDateTo.HasValue ? "<fid:deliverDateTo>" + Rallanix.Common.Utilities.DateFormat(DeliverDateTo.Value) + "</fid:deliverDateTo>" : "")}                                                                 
                            {(PendingReviews.HasValue ? $@"<fid:pendingReviews>{PendingReviews.Value}</fid:pendingReviews>" : "")}
                            {(Pagination != null ? Pagination.toXMLString() : "")}
                          </fid:GetExchangedPrizesRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
        }
        /// <summary>
        /// Parses the reply into one GetExchangePrizesRP. Every prizes element anywhere below the
        /// response becomes an ExchangePrize, its direct prize children become ExchangePrize1
        /// entries, and each of those takes its first direct prize child as an ExchangePrize2.
        /// Single sub-objects such as flags, shippingCost, movementDeliver, review and category use
        /// the first matching descendant in document order, or null when there is none;
        /// trackingSend uses the first direct child.
        /// </summary>
        protected override Rallanix.WSClient.CustomerArea.Response.GetExchangePrizesRP HandleResonde(string responseString)
        {
            System.Xml.Linq.XDocument xDoc;
            // With CheckCharacters off the reader does not reject characters outside the XML legal
            // range, so such characters in the reply do not stop the load.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { CheckCharacters = false };
            using (var stringReader = new System.IO.StringReader(responseString))
            using (var xmlReader = System.Xml.XmlReader.Create(stringReader, settings))
            {
                // Loading inside the using blocks finishes reading before the readers are
                // disposed; malformed XML throws here.
                xDoc = System.Xml.Linq.XDocument.Load(xmlReader);
            }

            // The triple braces produce the namespace wrapped in literal braces, the expanded form
            // that converts to an XName, so ns + "id" means element id in that namespace.
            var ns = $"{{{ bravovan.Settings.CUSTOMER_AREA_NS }}}";

            // First throws InvalidOperationException when no element has the local name
            // GetExchangedPrizesResponse, or when that element holds no pagination element. A
            // missing required child gives a null Element, so reading .Value throws
            // NullReferenceException, and int.Parse and long.Parse throw FormatException on
            // non-numeric text. Boolean fields are true only for the exact text "true", so "True"
            // or "1" become false. Description, pathImage, foilNumber and the trackingSend fields
            // use ?. and stay null when absent. Pagination is read from a child spelled InitLimit
            // in that exact case.
            return xDoc.Descendants()
                .Where(x => x.Name.LocalName == "GetExchangedPrizesResponse")
                .Select(x => new Rallanix.WSClient.CustomerArea.Response.GetExchangePrizesRP {
                    AnswerCode =  int.Parse(x.Element(ns + "answerCode").Value),
                    Prizes = x.Descendants(ns + "prizes")
                    .Select(x1 => new Rallanix.WSClient.Model.ExchangePrize {
                        Id = long.Parse(x1.Element(ns + "id").Value),
                        Code = x1.Element(ns + "code").Value,
                        Flags = x1.Descendants(ns + "flags")
                        .Select(x2 => new Rallanix.WSClient.Model.ExchangeFlag{
                            Flags = int.Parse(x2.Element(ns + "flags").Value),
                            Enabled = x2.Element(ns + "enabled").Value == "true",
                            RetiredAllPrizes = x2.Element(ns + "retiredAllPrizes").Value == "true",
                        }).FirstOrDefault(),
                        PrizeList = x1.Elements(ns + "prize")
                        .Select(x2 => new Rallanix.WSClient.Model.ExchangePrize1 {
                            Id = long.Parse(x2.Element(ns + "id").Value),
                            ExchangeDate = Rallanix.Common.Utilities.ParseDate(x2.Element(ns + "exchangeDate").Value),
                            DeliverDate = Rallanix.Common.Utilities.ParseDate(x2.Element(ns + "deliverDate").Value),
                            Flags = x2.Descendants(ns + "flags")
                            .Select(x3 => new Rallanix.WSClient.Model.PrizeExchangeFlag{
                                Flags = int.Parse(x3.Element(ns + "flags").Value),
                                AvailableForRetirement = x3.Element(ns + "availableForRetirement").Value == "true",
                                Ordered = x3.Element(ns + "ordered").Value == "true",
                                Retired = x3.Element(ns + "retired").Value == "true",
                                SentToShop = x3.Element(ns + "sentToShop").Value == "true",
                                InStock = x3.Element(ns + "inStock").Value == "true",
                                Confirmed = x3.Element(ns + "confirmed").Value == "true",
                                ReturnedForDamage = x3.Element(ns + "returnedForDamage").Value == "true",
                                NotDeliveredCustomerMissing = x3.Element(ns + "notDeliveredCustomerMissing").Value == "true",
                                InTransit = x3.Element(ns + "inTransit").Value == "true",
                                Refunded = x3.Element(ns + "refunded").Value == "true",
                            }).FirstOrDefault(),
                            Points = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "points").Value),
                            MoneyUsed = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "moneyUsed").Value),
                            Quantity = int.Parse(x2.Element(ns + "quantity").Value),
                            Prize = x2.Elements(ns + "prize")
                            .Select(x3 => new Rallanix.WSClient.Model.ExchangePrize2 {
                                Id = long.Parse(x3.Element(ns + "id").Value),
                                Name = x3.Element(ns + "name").Value,
                                Description = x3.Element(ns + "description")?.Value,
                                Points = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "points").Value),
                                MoneyValue = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "moneyValue").Value),
                                Stock = int.Parse(x3.Element(ns + "stock").Value),
                                MaxToExchange = int.Parse(x3.Element(ns + "maxToExchange").Value),
                                PrizeCode = x3.Element(ns + "prizeCode").Value,
                                Category = x3.Descendants(ns + "category")
                                .Select(x4 => new Rallanix.WSClient.Model.PrizeExchangeCategory{
                                    Id = int.Parse(x4.Element(ns + "id").Value),
                                    Description = x4.Element(ns + "description").Value,
                                }).FirstOrDefault(),
                                PathImage = x3.Element(ns + "pathImage")?.Value,
                                IssueDate = Rallanix.Common.Utilities.ParseDate(x3.Element(ns + "issueDate").Value),
                                ForeignId = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "foreignId").Value),
                                IdCatalog = int.Parse(x3.Element(ns + "idCatalog").Value),
                                MinimunPointsEP = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "minimunPointsEP").Value),
                                ShippingCostLocal = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "shippingCostLocal").Value),
                                ShippingCostForeign = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "shippingCostForeign").Value),
                                SuggestedRetailPrice = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "suggestedRetailPrice").Value),
                                CurrencyId = int.Parse(x3.Element(ns + "currencyId").Value),
                                CurrencySymbol = x3.Element(ns + "currencySymbol").Value,
                            }).FirstOrDefault(),
                            FoilNumber = x2.Element(ns + "foilNumber")?.Value,
                            Name = x2.Element(ns + "name").Value,
                            ShippingCost = x2.Descendants(ns + "shippingCost")
                            .Select(x3 => new Rallanix.WSClient.Model.ShippingCost{
                                ShippingCostValue = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "shippingCost").Value),
                                ShippingTaxes = Rallanix.Common.Utilities.ConvertDouble(x3.Element(ns + "shippingTaxes").Value),
                            }).FirstOrDefault(),
                            MovementDeliver = x2.Descendants(ns + "movementDeliver")
                            .Select(x3 => new Rallanix.WSClient.Model.MovementDeliver{
                                Id = long.Parse(x3.Element(ns + "id").Value),

                            }).FirstOrDefault(),
                            Review = x2.Descendants(ns + "review")
                            .Select(x3 => new Rallanix.WSClient.Model.Review{
                                UseReview = x3.Element(ns + "useReview").Value == "true",
                                StarRate = int.Parse(x3.Element(ns + "starRate").Value),
                            }).FirstOrDefault(),
                            TrackingSend = x2.Elements(ns + "trackingSend")
                            .Select(x3 => new Rallanix.WSClient.Model.TrackingSend{
                                ShippingDate = Rallanix.Common.Utilities.ParseDate(x3.Element(ns + "shippingDate")?.Value),
                                ShippingDocumentNbr = x3.Element(ns + "shippingDocumentNbr")?.Value,
                                SendingCompany = x3.Element(ns + "sendingCompany")?.Value,
                                TrackingNumber = x3.Element(ns + "trackingNumber")?.Value,
                            }).FirstOrDefault(),
                            DiscountVoucherPointsApplyCount = int.Parse(x2.Element(ns + "discountVoucherPointsApplyCount").Value),
                        }).ToList(),
                    }).ToList(),
                    Pagination = x.Descendants()
                .Where(x1 => x1.Name.LocalName == "pagination")
                .Select(x1 => new bravovan.Model.Pagination{
                    InitLimit = int.Parse(x1.Element(ns + "InitLimit").Value),
                    RowCount = int.Parse(x1.Element(ns + "rowCount").Value),
                    RecordsTotal = int.Parse(x1.Element(ns + "recordsTotal").Value),
                    ActualPage = int.Parse(x1.Element(ns + "actualPage").Value),
                    TotalPages = int.Parse(x1.Element(ns + "totalPages").Value),
                }).First()
                }).First();
        }
    }
}
