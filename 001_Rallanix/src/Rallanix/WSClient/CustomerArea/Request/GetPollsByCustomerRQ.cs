/*
 * Sends a session's poll query with filters and paging to the customer-area SOAP service and maps
 * the reply into a GetPollsByCustomerRP. Body writes every filter property as its own element.
 * HandleResonde loads the reply into an XDocument and builds Poll objects with their flags,
 * questions, choices, answer links and completion points, plus one Pagination. Some nested parts
 * are matched by local name only and others by full namespaced name, and that choice sets how far
 * each lookup reaches.
 */
using bravovan.Model;
using Rallanix.Common;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// The generic base argument fixes GetPollsByCustomerRP as the result that HandleResonde must
    /// return.
    /// </summary>
    public class GetPollsByCustomerRQ : bravovan.CustomerArea.CustomerAreaRQ<GetPollsByCustomerRP>
    {
        /// <summary>
        /// The six filter properties are strings copied verbatim into the request, and nothing here
        /// checks their format, so dates and ids must already be text in the form the service
        /// reads.
        /// </summary>
        public string CompleteStatusFilter { get; set; }
        public string ActiveStatusFilter { get; set; }
        public string ResponseDateFrom { get; set; }
        public string ResponseDateTo { get; set; }
        public string PollKind { get; set; }
        public string PrizeId { get; set; }
        /// <summary>
        /// Optional paging window, written before the filters; when it is null no pagination
        /// element is sent.
        /// </summary>
        public Pagination Pagination { get; set; }
        public GetPollsByCustomerRQ()
        {
        }

        /// <summary>
        /// Returns the envelope text; unlike pagination, all six filter elements are always
        /// written.
        /// </summary>
        protected override string Body()
        {
            // A null filter interpolates as an empty string, so for example PollKind left null
            // produces an empty fid:pollKind element rather than no element.
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetPollsByCustomerRequest>
                                 <fid:session>{Session}</fid:session>
                                 {(Pagination != null ? Pagination.toXMLString() : "")}
                                 <fid:completeStatusFilter>{CompleteStatusFilter}</fid:completeStatusFilter>
                                 <fid:activeStatusFilter>{ActiveStatusFilter}</fid:activeStatusFilter>
                                 <fid:responseDateFrom>{ResponseDateFrom}</fid:responseDateFrom>
                                 <fid:responseDateTo>{ResponseDateTo}</fid:responseDateTo>
                                 <fid:pollKind>{PollKind}</fid:pollKind>
                                 <fid:prizeId>{PrizeId}</fid:prizeId>
                              </fid:GetPollsByCustomerRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }

        /// <summary>
        /// Parses the reply into one GetPollsByCustomerRP and throws on malformed XML, on a missing
        /// response element, or on a required child that is absent or not a number.
        /// </summary>
        protected override GetPollsByCustomerRP HandleResonde(string responseString)
        {
            XDocument xmlDoc = null;
            XmlReaderSettings settings = new XmlReaderSettings();
            // With character checking off, Load accepts characters outside the XML character range
            // instead of throwing.
            settings.CheckCharacters = false;
            using (StringReader sr = new StringReader(responseString))
            using (XmlReader xr = XmlReader.Create(sr, settings))
            {
                // The readers are closed once loading ends; all later queries run on the in-memory
                // tree.
                xmlDoc = XDocument.Load(xr);
            }
            // The braces make ns + "title" an expanded XName in CUSTOMER_AREA_NS, so unprefixed or
            // differently namespaced children are ignored.
            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // Polls are every namespaced polls element at any depth, and Id, Title and
            // EffectiveDays stay required unparsed text. The poll's Flags is the first descendant
            // named flags in document order, which can also be a choice's flags. Booleans are true
            // only for the exact text "true", so "True", "1" or a missing element give false.
            // Choices are direct children of each question. AnswerLinks is null unless the poll
            // has a direct namespaced answerLinks child. PointsGiveCompletePoll is null when
            // absent but needs pointsGive when present.
            var res = xmlDoc.Descendants().Where(x1 => x1.Name.LocalName == "GetPollsByCustomerResponse")
                                           .Select(x => new GetPollsByCustomerRP
                                           {
                                               AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                               Polls = x.Descendants(ns + "polls").Select(
                                                   x1 => new Poll
                                                   {
                                                       Id = x1.Element(ns + "id").Value,
                                                       Title = x1.Element(ns + "title").Value,
                                                       Flags = x1.Descendants().Where(x2 => x2.Name.LocalName == "flags").Select(x2 => new FlagsPoll
                                                       {
                                                           IsEnabled = x2.Element(ns + "isEnabled")?.Value == "true",
                                                           IsTrivia = x2.Element(ns + "isTrivia")?.Value == "true"
                                                       }).FirstOrDefault(),
                                                       DateFrom = Utilities.ParseDate(x1.Element(ns + "dateFrom")?.Value),
                                                       DateTo = Utilities.ParseDate(x1.Element(ns + "dateTo")?.Value),
                                                       UrlImage = x1.Element(ns + "urlImage")?.Value,
                                                       EffectiveDays = x1.Element(ns + "effectiveDays").Value,
                                                       Questions =  x1.Descendants(ns + "questions")
                                                       .Select(x2 => new Question
                                                       {
                                                           Id = long.Parse(x2.Element(ns + "id").Value),
                                                           Description = x2.Element(ns + "description").Value,
                                                           Kind = int.Parse(x2.Element(ns + "kind").Value),
                                                           AppliedInCalculation = x2.Element(ns + "appliedInCalculation")?.Value == "true",
                                                           OrderToShow = int.Parse(x2.Element(ns + "orderToShow").Value),
                                                           Choices = x2.Elements().Where(x3 => x3.Name.LocalName == "choices").Select(x3 => new Choice
                                                           {
                                                               Id = long.Parse(x3.Element(ns + "id").Value),
                                                               Description = x3.Element(ns + "description").Value,
                                                               Flags = x3.Descendants().Where(x4 => x4.Name.LocalName == "flags").Select(x4 => new FlagsChoice
                                                               {
                                                                   IsCorrect = x4.Element(ns + "isCorrect")?.Value == "true"
                                                               }).FirstOrDefault()
                                                               ,
                                                               ChoiceByCategoryPoints = x3.Elements().Where(x4 => x4.Name.LocalName == "choiceByCategoryPoints").Select(x4 => new CategoryChoice
                                                               {
                                                                   Id = x4.Element(ns + "id")?.Value,
                                                                   PointsGive = x4.Element(ns + "pointsGive")?.Value
                                                               }).FirstOrDefault()
                                                           }).ToList()
                                                       }).ToList() 
                                                       ,
                                                       AnswerLinks = x1.Elements(ns + "answerLinks").Any() ? x1.Descendants().Where(x2 => x2.Name.LocalName == "answerLinks")
                                                           .Select(x2 => new AnswerLinks
                                                           {
                                                               MovementId = x2.Element(ns + "movementId")?.Value,
                                                               Url = x2.Element(ns + "url")?.Value
                                                           }).FirstOrDefault() : null
                                                       ,
                                                        PointsGiveCompletePoll = x1.Descendants().Where(x2 => x2.Name.LocalName == "pointsGiveCompletePoll")
                                                           .Select(x2 => new PointsGiveCompletePoll
                                                           {
                                                               PointsGive = Utilities.ConvertDouble(x2.Element(ns + "pointsGive").Value)
                                                           }).FirstOrDefault()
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
          // res is never null: both the response lookup and the required pagination lookup use
          // First, which throws instead of returning null.
          return res;
        }
    }
}
