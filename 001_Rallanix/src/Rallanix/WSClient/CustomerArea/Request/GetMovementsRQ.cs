/*
 * Builds a SOAP GetMovementsRequest from optional date, kind, shop, foreign and net filters plus
 * paging, and parses the reply into a GetMovementsRP: an answer code, a list of movement
 * containers each holding movements, and paging data. Each movement's kind is also looked up in
 * MovementDictionary.Map to fill a description. Body and HandleResonde share no state, and the
 * parse depends only on the reply string and the namespace setting.
 */
using System;
using System.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
   public class GetMovementsRQ: bravovan.CustomerArea.CustomerAreaRQ<Rallanix.WSClient.CustomerArea.Response.GetMovementsRP>
   {
        /// <summary>
        /// Null omits initialDate; a value is written through Utilities.DateFormat, as for
        /// FinalDate.
        /// </summary>
        public DateTime? InitialDate {set; get;}
        public DateTime? FinalDate {set; get;}
        /// <summary>
        /// Kind and the three ids below follow one rule: null leaves the element out, and any
        /// value, 0 included, is sent.
        /// </summary>
        public int? Kind {set; get;}
        public long? ShopId {set; get;}
        public long? ForeignId {set; get;}
        public long? NetId {set; get;}
        /// <summary>
        /// Null sends no pagination block.
        /// </summary>
        public bravovan.Model.Pagination Pagination { get; set; }

        protected override string Body()
            {
                // Example: only Kind = 2 and ShopId = 15 set gives the session,
                // <fid:kind>2</fid:kind> and <fid:shopId>15</fid:shopId>, in that order, and
                // nothing for the other filters.
                return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetMovementsRequest>
                                 <fid:session>{Session}</fid:session>
                                 {(InitialDate.HasValue ? "<fid:initialDate>" + Rallanix.Common.Utilities.DateFormat(InitialDate.Value) + "</fid:initialDate>" : "")}
                                 {(FinalDate.HasValue ? "<fid:finalDate>" + Rallanix.Common.Utilities.DateFormat(FinalDate.Value) + "</fid:finalDate>" : "")}                                                                 
                                 {(Kind.HasValue ? $@"<fid:kind>{Kind.Value}</fid:kind>" : "")}
                                 {(ShopId.HasValue ? $@"<fid:shopId>{ShopId.Value}</fid:shopId>" : "")}
                                 {(ForeignId.HasValue ? $@"<fid:foreignId>{ForeignId.Value}</fid:foreignId>" : "")}
                                 {(NetId.HasValue ? $@"<fid:netId>{NetId.Value}</fid:netId>" : "")}
                                 {(Pagination != null ? Pagination.toXMLString() : "")}
                              </fid:GetMovementsRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }
        /// <summary>
        /// Only direct movements children of the response become MovementContainer entries, and
        /// only their direct movement children become Movement objects; deeper elements with those
        /// names are ignored. A response element with no movements child yields an empty list.
        /// </summary>
        protected override Rallanix.WSClient.CustomerArea.Response.GetMovementsRP HandleResonde(string responseString)
        {
            System.Xml.Linq.XDocument xDoc;
            // CheckCharacters off keeps out-of-range characters in the reply from failing the
            // load.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { CheckCharacters = false };
            using (var stringReader = new System.IO.StringReader(responseString))
            using (var xmlReader = System.Xml.XmlReader.Create(stringReader, settings))
            {
                xDoc = System.Xml.Linq.XDocument.Load(xmlReader);
            }

            // Prefix in expanded-name form, so ns + "kind" names kind in the customer area
            // namespace.
            var ns = $"{{{ bravovan.Settings.CUSTOMER_AREA_NS }}}";

            // The kind text is parsed up to three times, once for Kind and twice for the map
            // lookup, so a non-numeric kind throws FormatException. A kind with no key in the map
            // gets an empty description, for example kind 99 when 99 is not a key. Notes is empty
            // text when absent, while every other child is required: a missing one throws
            // NullReferenceException on .Value. First throws InvalidOperationException when the
            // response or its pagination element is missing.
            return  xDoc.Descendants()
                .Where(x => x.Name.LocalName == "GetMovementsResponse")
                .Select(x => new Rallanix.WSClient.CustomerArea.Response.GetMovementsRP {
                    AnswerCode =  int.Parse(x.Element(ns + "answerCode").Value),
                    Movements = x.Elements(ns + "movements")
                    .Select(x1 => new Rallanix.WSClient.Model.MovementContainer {
                        Movement = x1.Elements(ns + "movement")
                        .Select(x2 => new Rallanix.WSClient.Model.Movement{
                            Id = long.Parse(x2.Element(ns + "id").Value),
                            Campaign = long.Parse(x2.Element(ns + "campaign").Value),
                            Terminal = int.Parse(x2.Element(ns + "terminal").Value),
                            Card = x2.Element(ns + "card").Value,
                            CardOld = x2.Element(ns + "cardOld").Value,
                            Kind = int.Parse(x2.Element(ns + "kind").Value),
                            MovementDescription = MovementDictionary.Map.ContainsKey(int.Parse(x2.Element(ns + "kind").Value)) ? MovementDictionary.Map[int.Parse(x2.Element(ns + "kind").Value)] : "",
                            Customer = x2.Element(ns + "customer").Value,
                            Operator = int.Parse(x2.Element(ns + "operator").Value),
                            ChargedCredits = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "chargedCredits").Value),
                            DischargedCredits = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "dischargedCredits").Value),
                            ChargedPoints = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "chargedPoints").Value),
                            DischargedGiftCredits = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "dischargedGiftCredits").Value),
                            DischargedPoints = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "dischargedPoints").Value),
                            ChargedPointsStatus = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "chargedPointsStatus").Value),
                            DischargedPointsStatus = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "dischargedPointsStatus").Value),
                            CurrencyConversion = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "currencyConversion").Value),
                            ProfitMoneyLocal = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "profitMoneyLocal").Value),
                            TotalMoney = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "totalMoney").Value),
                            TotalBenefits = Rallanix.Common.Utilities.ConvertDouble(x2.Element(ns + "totalBenefits").Value),
                            DateTime = Rallanix.Common.Utilities.ParseDate(x2.Element(ns + "dateTime").Value),
                            LocalTime = Rallanix.Common.Utilities.ParseDate(x2.Element(ns + "localTime").Value),
                            Notes = x2.Elements(ns + "notes").Any() ? x2.Element(ns + "notes").Value : "",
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
