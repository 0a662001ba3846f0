/*
 * Builds the SOAP request that asks the customer-area service for a session's prizes not yet
 * exchanged, and maps the XML reply into a GetNotExchangedPrizesRP tree. Body fills the envelope
 * from the inherited Session and the optional Pagination. HandleResonde loads the reply into an
 * XDocument and turns the nested prizes elements into ExchangePrize, ExchangePrize1 and
 * ExchangePrize2 objects, plus one Pagination. Both overrides use CUSTOMER_AREA_NS, so the request
 * prefix and the names looked up in the reply share one namespace.
 */
using bravovan.Model;
using Rallanix.Common;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// The generic argument of the base class fixes GetNotExchangedPrizesRP as the result type that
    /// HandleResonde must produce.
    /// </summary>
    public class GetNotExchangedPrizesRQ : bravovan.CustomerArea.CustomerAreaRQ<GetNotExchangedPrizesRP>
    {
        /// <summary>
        /// Optional paging window; when it is null the request carries no pagination element at
        /// all.
        /// </summary>
        public Pagination Pagination { get; set; }
        public GetNotExchangedPrizesRQ()
        {
        }

        /// <summary>
        /// Returns the whole SOAP envelope as text, with the fid prefix bound to CUSTOMER_AREA_NS
        /// so the request element and the session belong to that namespace.
        /// </summary>
        protected override string Body()
        {
            // Pagination writes its own XML through toXMLString after the session; when Pagination
            // is null the conditional yields an empty string, so only the session element is sent.
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetNotExchangedPrizesRequest>
                             <fid:session>{Session}</fid:session>
                             {(Pagination != null ? Pagination.toXMLString() : "")}
                          </fid:GetNotExchangedPrizesRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
        }
        /// <summary>
        /// Parses the reply text into one GetNotExchangedPrizesRP and throws if the text is not
        /// well-formed XML, if the response element is absent, or if a required child is missing or
        /// not a number.
        /// </summary>
        protected override GetNotExchangedPrizesRP HandleResonde(string responseString)
        {
            XDocument xmlDoc = null;
            XmlReaderSettings settings = new XmlReaderSettings();
            // With character checking off, the reader accepts characters outside the XML character
            // range instead of making Load throw an XmlException.
            settings.CheckCharacters = false;
            // Both readers are disposed right after loading; the XDocument keeps the whole tree in
            // memory, so the queries below need no open reader.
            using (StringReader sr = new StringReader(responseString))
            using (XmlReader xr = XmlReader.Create(sr, settings))
            {
                xmlDoc = XDocument.Load(xr);
            }
            // Wrapping the namespace in braces makes ns + "answerCode" an expanded name that
            // converts implicitly to an XName in that namespace; children outside the namespace
            // are not matched.
            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // The response element is matched by local name at any depth, and First throws
            // InvalidOperationException if it is absent. Each prizes element holds a list of prize
            // children, and each of those holds one nested prize with catalog details. Required
            // fields read .Value directly, so a missing element throws NullReferenceException.
            // Description and pathImage use ?. and become null when absent. The nested prize, its
            // category, shippingCost and trackingSend use FirstOrDefault and stay null when
            // absent. The pagination element is required, and its initial-limit child is looked up
            // as "InitLimit" with a capital I.
            var res = xmlDoc.Descendants()
                .Where(x => x.Name.LocalName == "GetNotExchangedPrizesResponse")
                .Select(x => new GetNotExchangedPrizesRP
                {
                    AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                    Prizes = x.Descendants(ns + "prizes").Select(x1 =>
                    new ExchangePrize
                    {
                        Id = long.Parse(x1.Element(ns + "id").Value),
                        Code = x1.Element(ns + "code").Value,
                        PrizeList =x1.Elements(ns + "prize").Select(x2 => new ExchangePrize1
                        {
                            Id = long.Parse(x2.Element(ns + "id").Value),
                            ExchangeDate = Utilities.ParseDate(x2.Element(ns + "exchangeDate").Value),
                            Points = Utilities.ConvertDouble(x2.Element(ns + "points").Value),
                            Quantity = int.Parse(x2.Element(ns + "quantity").Value),
                            Prize = x2.Elements(ns + "prize").Select(x3 => new ExchangePrize2
                            {
                                Id = long.Parse(x3.Element(ns + "id").Value),
                                Name = x3.Element(ns + "name").Value,
                                Description = x3.Element(ns + "description")?.Value,
                                Points = Utilities.ConvertDouble(x3.Element(ns + "points").Value),
                                MoneyValue = Utilities.ConvertDouble(x3.Element(ns + "moneyValue").Value),
                                Stock = int.Parse(x3.Element(ns + "stock").Value),
                                MaxToExchange =  int.Parse(x3.Element(ns + "maxToExchange").Value),
                                PrizeCode = x3.Element(ns + "prizeCode").Value,
                                Category = x3.Descendants(ns + "category").Select(x4 => new PrizeExchangeCategory
                                {
                                    Id = int.Parse(x4.Element(ns + "id").Value),
                                    Description = x4.Element(ns + "description").Value
                                }).FirstOrDefault(),
                                PathImage = x3.Element(ns + "pathImage")?.Value,
                                IssueDate = Utilities.ParseDate(x3.Element(ns + "issueDate").Value),
                                ForeignId = Utilities.ConvertDouble(x3.Element(ns + "foreignId").Value),
                                IdCatalog = int.Parse(x3.Element(ns + "idCatalog").Value),
                                MinimunPointsEP = Utilities.ConvertDouble(x3.Element(ns + "minimunPointsEP").Value),
                                ShippingCostLocal = Utilities.ConvertDouble(x3.Element(ns + "shippingCostLocal").Value),
                                ShippingCostForeign = Utilities.ConvertDouble(x3.Element(ns + "shippingCostForeign").Value),
                                SuggestedRetailPrice = Utilities.ConvertDouble(x3.Element(ns + "suggestedRetailPrice").Value),
                                CurrencyId = int.Parse(x3.Element(ns + "currencyId").Value),
                                CurrencySymbol = x3.Element(ns + "currencySymbol").Value
                            }).FirstOrDefault()
                            ,
                            ShippingCost = x2.Elements(ns + "shippingCost").Select(x3 => new ShippingCost
                            {
                                ShippingCostValue = Utilities.ConvertDouble(x3.Element(ns + "shippingCost").Value),
                                ShippingTaxes = Utilities.ConvertDouble(x3.Element(ns + "shippingTaxes").Value)
                            }).FirstOrDefault()
                            ,
                            TrackingSend = x2.Elements(ns + "trackingSend").Select(x3 => new TrackingSend
                            {
                                ShippingDate = Utilities.ParseDate(x3.Element(ns + "shippingDate")?.Value),
                                ShippingDocumentNbr = x3.Element(ns + "shippingDocumentNbr")?.Value,
                                SendingCompany = x3.Element(ns + "sendingCompany")?.Value,
                                TrackingNumber = x3.Element(ns + "trackingNumber")?.Value,
                            }).FirstOrDefault(),
                            DiscountVoucherPointsApplyCount = int.Parse(x2.Element(ns + "discountVoucherPointsApplyCount").Value)
                        }).ToList()
                    }).ToList()                  
                    ,                                    
                    Pagination = x.Descendants().Where(x1 => x1.Name.LocalName == "pagination")
                                                       .Select(x1 => new Pagination
                                                       {
                                                           InitLimit = int.Parse(x1.Element(ns + "InitLimit").Value),
                                                           RowCount = int.Parse(x1.Element(ns + "rowCount").Value),
                                                           RecordsTotal = int.Parse(x1.Element(ns + "recordsTotal").Value),
                                                           ActualPage = int.Parse(x1.Element(ns + "actualPage").Value),
                                                           TotalPages = int.Parse(x1.Element(ns + "totalPages").Value)
                                                       }).First()
                }).First();
            // res is never null here, because First throws rather than returning null when nothing
            // matches.
            return res;
        }
    }
}
