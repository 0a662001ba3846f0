/*
 * Searches the terminal service for customers by identity card within one campaign and maps the
 * SOAP reply to a GetCustomersByDNIRP. Body formats the request from SessionID, IdentityCard and
 * CampaignID. HandleResonde loads the reply, reads answerCode from the primary namespace and reads
 * every customer and balance field from the secondary one. The AnswerCode it sets is the value
 * TerminalRQ.Send checks for the 998 re-login case.
 */
using System.IO;
using System.Linq;
using System.Security;
using Rallanix.WSClient.Terminal.Response;
using bravovan;
using System.Xml.Linq;
using System.Xml;
using Rallanix.Common;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.Terminal.Request
{
    public class GetCustomersByDNIRQ : TerminalRQ<GetCustomersByDNIRP>
    {
        public GetCustomersByDNIRQ()
        {
        }

        /// <summary>
        /// Free text from the caller; it is escaped before being placed in the XML body.
        /// </summary>
        public string IdentityCard { get; set; }
        /// <summary>
        /// Written into the body with its default numeric formatting; for example, 15 becomes
        /// &lt;fid:campaignID&gt;15&lt;/fid:campaignID&gt;.
        /// </summary>
        public long CampaignID { get; set; }

        protected override string Body()
        {
            // The placeholders are filled by position: {0} is the namespace, {1} the session, {2}
            // the escaped card and {3} the campaign. SecurityElement.Escape turns characters such
            // as <, & and quotes into entities, so a card value like A<1 is sent as A&lt;1.
            return string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetCustomersByDNIRequest>
                                 <fid:sessionID>{1}</fid:sessionID>
                                 <fid:identityCard>{2}</fid:identityCard>
                                 <fid:campaignID>{3}</fid:campaignID>
                              </fid:GetCustomersByDNIRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>", bravovan.Settings.TERMINAL_AREA_NS, SessionID, SecurityElement.Escape(IdentityCard), CampaignID);
        }

        protected override GetCustomersByDNIRP HandleResonde(string responseString)
        {
            XDocument xDocument;
            // As in the categories request, characters outside the XML range are tolerated rather
            // than rejected while loading.
            var settings = new XmlReaderSettings
            {
                CheckCharacters = false
            };
            using (var textReader = new StringReader(responseString))
            using (var xmlReader = XmlReader.Create(textReader, settings))
            {
                xDocument = XDocument.Load(xmlReader);
            }

            // Braced namespace strings joined to a local name form an XName. ns is used for the
            // response-level answerCode and ns2 for the customer and balance fields.
            var ns = "{" + bravovan.Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + bravovan.Settings.TERMINAL_AREA_NS2 + "}";

            // Customers are found with Descendants, so they may sit at any depth under the
            // response. Each one becomes a CustomerTerminal holding only the first balanceData
            // found under it. If there is no response element, or a customer has no balanceData,
            // First throws InvalidOperationException. A missing child element yields null, and
            // reading its Value throws NullReferenceException. Whole numbers go through int, long
            // or short Parse, which throw on empty or out-of-range text, such as 40000 for the
            // short status. Decimal amounts go through Utilities.ConvertDouble. A reply with no
            // customer elements yields an empty list, not null.
            return xDocument.Descendants().Where(x => x.Name.LocalName == "GetCustomersByDNIResponse").Select(x =>
                new GetCustomersByDNIRP
                {
                    AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                    CustomerList = x.Descendants().Where(x1 => x1.Name.LocalName == "customer").Select(x1 =>
                        new CustomerTerminal
                        {
                            Id = long.Parse(x1.Element(ns2 + "id").Value),
                            CampaignId = long.Parse(x1.Element(ns2 + "campaignId").Value),
                            Card = x1.Element(ns2 + "card").Value,
                            FidelyCode = x1.Element(ns2 + "fidelyCode").Value,
                            ParentCustomerId = long.Parse(x1.Element(ns2 + "parentCustomerId").Value),
                            MlmCustomerId = long.Parse(x1.Element(ns2 + "mlmCustomerId").Value),
                            ZoneId = long.Parse(x1.Element(ns2 + "zoneId").Value),
                            ZoneForeignId = long.Parse(x1.Element(ns2 + "zoneForeignId").Value),
                            Customer_area_status = int.Parse(x1.Element(ns2 + "customer_area_status").Value),
                            TotalExchangedPrizes = int.Parse(x1.Element(ns2 + "totalExchangedPrizes").Value),
                            TotalManualDischargedPoints = Utilities.ConvertDouble(x1.Element(ns2 + "totalManualDischargedPoints").Value),
                            TotalDischargedPointsInSale = Utilities.ConvertDouble(x1.Element(ns2 + "totalDischargedPointsInSale").Value),
                            TotalDischargedPointsInExchanged = Utilities.ConvertDouble(x1.Element(ns2 + "totalDischargedPointsInExchanged").Value),
                            TotalDischargedPointsInTransfer = Utilities.ConvertDouble(x1.Element(ns2 + "totalDischargedPointsInTransfer").Value),
                            BalanceData = x1.Descendants().Where(x2 => x2.Name.LocalName == "balanceData").Select(x2 =>
                            new CustomerBalanceTerminal
                            {
                                Category = int.Parse(x2.Element(ns2 + "category").Value),
                                Status = short.Parse(x2.Element(ns2 + "status").Value),
                                CardType = short.Parse(x2.Element(ns2 + "cardType").Value),
                                PointsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "pointsCharged").Value),
                                PointsUsed = Utilities.ConvertDouble(x2.Element(ns2 + "pointsUsed").Value),
                                CreditsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "creditsCharged").Value),
                                CreditsUsed = Utilities.ConvertDouble(x2.Element(ns2 + "creditsUsed").Value),
                                CreditsGiftCharged = Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftCharged").Value),
                                CreditsGiftUsed = Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftUsed").Value),
                                RechargesCard = Utilities.ConvertDouble(x2.Element(ns2 + "rechargesCard").Value),
                                UsesCard = short.Parse(x2.Element(ns2 + "usesCard").Value),
                                Balance_points = Utilities.ConvertDouble(x2.Element(ns2 + "balance_points").Value),
                                Balance_credits = Utilities.ConvertDouble(x2.Element(ns2 + "balance_credits").Value),
                                Balance_gift_credits = Utilities.ConvertDouble(x2.Element(ns2 + "balance_gift_credits").Value),
                                Total_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2 + "total_money_in_sale").Value),
                                Paid_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2 + "paid_money_in_sale").Value),
                                PointsChargedCount = int.Parse(x2.Element(ns2 + "pointsChargedCount").Value),
                                PointsUsedCount = int.Parse(x2.Element(ns2 + "pointsUsedCount").Value),
                                creditsUsedCount = int.Parse(x2.Element(ns2 + "creditsUsedCount").Value),
                                creditsGiftUsedCount = int.Parse(x2.Element(ns2 + "creditsGiftUsedCount").Value),
                                PointsToExpire = Utilities.ConvertDouble(x2.Element(ns2 + "pointsToExpire").Value),
                                ExpiredPoints = Utilities.ConvertDouble(x2.Element(ns2 + "expiredPoints").Value),
                                PointsToMoney = Utilities.ConvertDouble(x2.Element(ns2 + "pointsToMoney").Value)
                            }).First()
                        }).ToList()
                }).First();
        }
    }
}
