/*
 * Builds a SOAP GetInfoRequest for one card and turns the SOAP reply into a GetInfoRP holding a
 * populated customer record. Body fills a fixed envelope template with the namespace from
 * Settings.TERMINAL_AREA_NS, the inherited SessionID, the escaped card and the foreign id.
 * HandleResonde loads the reply text into an XDocument and finds the response and its sections by
 * local name. It then reads each field by its exact namespaced name: answerCode under
 * TERMINAL_AREA_NS and all customer data under TERMINAL_AREA_NS2. Parsing is strict, so a missing
 * element, an unparsable number or a missing required section ends in an exception instead of a
 * partly filled result.
 */
using System;
using System.Xml;
using System.IO;
using System.Security;
using System.Xml.Linq;
using System.Linq;
using Rallanix.WSClient.Terminal.Response;
using Rallanix.WSClient.Model;
using Rallanix.Common;
using bravovan;

namespace Rallanix.WSClient.Terminal.Request
{
    /// <summary>
    /// Request type for the terminal GetInfo call; the generic argument ties it to GetInfoRP, which
    /// is the type HandleResonde returns.
    /// </summary>
    public class GetInfoRQ : TerminalRQ<GetInfoRP>
    {
        /// <summary>
        /// Card number sent in the request. A null value yields an empty card element, because
        /// SecurityElement.Escape returns null for null input and string.Format writes a null
        /// argument as empty text.
        /// </summary>
        public string Card { get; set; }
        /// <summary>
        /// Written into the foreignId element as a plain number with default formatting; it is not
        /// checked here.
        /// </summary>
        public long ForeignId { get; set; }

        public GetInfoRQ() : base()
        {
        }


        /// <summary>
        /// Returns the complete envelope as a string and sends nothing itself. Only Card goes
        /// through SecurityElement.Escape, so characters such as &lt; and &amp; in it become
        /// entities, while SessionID is inserted as it stands.
        /// </summary>
        protected override string Body()
        {

            // The template is a verbatim string with single-quoted attributes, so it needs no
            // quote escaping, and its whitespace and line breaks are kept in the output.
            // Placeholders {0} to {3} map to the namespace, session, card and foreign id. Any
            // literal brace added to the template must be doubled, or string.Format throws
            // FormatException.
            string result = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetInfoRequest>
                                 <fid:sessionID>{1}</fid:sessionID>
                                 <fid:card>{2}</fid:card>
                                 <fid:foreignId>{3}</fid:foreignId>
                              </fid:GetInfoRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>", Settings.TERMINAL_AREA_NS, this.SessionID, SecurityElement.Escape(this.Card), this.ForeignId);


            return result;


        }

        /// <summary>
        /// Parses the reply into GetInfoRP. Each element is read with Element(...).Value, so a
        /// missing element throws NullReferenceException. int.Parse, long.Parse and short.Parse
        /// throw FormatException on empty or non-numeric text, for example an empty zoneId. Nothing
        /// is caught here, so these failures reach the caller.
        /// </summary>
        protected override GetInfoRP HandleResonde(string responseString)
        {
            XDocument xmlResponse;

            // CheckCharacters = false lets the reader accept characters outside the XML character
            // range, such as character references to control codes. With the default settings
            // those would raise an XmlException.
            var settings = new XmlReaderSettings
            {
                CheckCharacters = false,
            };

            // Both readers are disposed once XDocument.Load has read the whole tree into memory,
            // so the document stays usable after the using blocks close.
            using (StringReader reader = new StringReader(responseString))
            {
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    xmlResponse = XDocument.Load(xmlReader);
                }
            }

            // LINQ to XML accepts names in the form {namespace}localName. Prefixing these strings
            // to a local name, as in ns + "answerCode", therefore gives the fully qualified name
            // that Element needs.
            var ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // The response element is matched on its local name only, so any namespace on
            // GetInfoResponse is accepted, and Descendants searches every depth of the envelope.
            // The query is deferred and runs only at the final First(). That call takes the first
            // match in document order and throws InvalidOperationException if there is none, so
            // the result is never null.
            var response = (from x in xmlResponse.Descendants()
                            where x.Name.LocalName.Equals("GetInfoResponse")
                            select new GetInfoRP
                            {
                                // answerCode is looked up in the first namespace, while every
                                // customer field below uses ns2. An answerCode placed in the other
                                // namespace would not be found and would throw.
                                AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                Customer =
                                    (from x1 in x.Descendants()
                                     where x1.Name.LocalName.Equals("customer")
                                     select new CustomerTerminal
                                     {
                                         // The first customer element found by local name anywhere
                                         // below the response is used; a missing one makes First()
                                         // throw. Ids use long.Parse, so a value such as
                                         // 12345678901 fits, whereas the int fields would throw
                                         // OverflowException on it because it exceeds 2147483647.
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

                                         IssuedDate = x1.Element(ns2 + "issuedDate").Value,
                                         TotalMoneyInSale = Utilities.ConvertDouble(x1.Element(ns2 + "totalMoneyInSale").Value),
                                         PaidMoneyInSale = Utilities.ConvertDouble(x1.Element(ns2 + "paidMoneyInSale").Value),
                                         Registration_shop_id = long.Parse(x1.Element(ns2 + "registration_shop_id").Value),
                                         Registration_net_id = long.Parse(x1.Element(ns2 + "registration_net_id").Value),
                                         Registration_shop_foreign_id = long.Parse(x1.Element(ns2 + "registration_shop_foreign_id").Value),
                                         Registration_net_foreign_id = long.Parse(x1.Element(ns2 + "registration_net_foreign_id").Value),

                                         BalanceData =
                                            (from x2 in x1.Descendants()
                                             where x2.Name.LocalName.Equals("balanceData")
                                             select new CustomerBalanceTerminal
                                             {
                                                 // Only one balance section is used: First() takes
                                                 // the first balanceData under the customer and
                                                 // throws if there is none. Status, CardType and
                                                 // UsesCard are parsed as short, so a value above
                                                 // 32767 throws OverflowException.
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
                                                 PointsToMoney = Utilities.ConvertDouble(x2.Element(ns2 + "pointsToMoney").Value),
                                             }).First(),


                                         PersonalInfo =
                                            (from x2 in x1.Descendants()
                                             where x2.Name.LocalName.Equals("personalInfo")  
                                             select new CustomerPersonalInfo
                                             {
                                                 // Personal info is required in the same way as
                                                 // balance data. The text fields are taken as they
                                                 // stand, and an empty element gives an empty string
                                                 // rather than null.
                                                 IdentityCard = x2.Element(ns2 + "identityCard").Value,
                                                 Name = x2.Element(ns2 + "name").Value,
                                                 Surname = x2.Element(ns2 + "surname").Value,
                                                 Gender = x2.Element(ns2 + "gender").Value,
                                                 Birthdate = Utilities.ParseDate(x2.Element(ns2 + "birthdate").Value),
                                                 Notes = x2.Element(ns2 + "notes").Value,
                                                 UserName = x2.Element(ns2 + "userName").Value,
                                                 Privacy =
                                                  (from x3 in x2.Descendants()
                                                   where x3.Name.LocalName.Equals("privacy")
                                                   select new PersonalInfoPrivacy
                                                   {
                                                       // Flags is parsed as a 16-bit value, and privacy
                                                       // itself is required through First(). Each boolean
                                                       // below is true only when its element text is
                                                       // exactly "true"; "True", "1" or an empty value all
                                                       // give false without an exception.
                                                       Flags = Int16.Parse(x3.Element(ns2 + "flags").Value),
                                                       UsedForPromotions = x3.Element(ns2 + "usedForPromotions").Value == "true",
                                                       UsedForStatistics = x3.Element(ns2 + "usedForStatistics").Value == "true",
                                                       UsedByOthers = x3.Element(ns2 + "usedByOthers").Value == "true",
                                                       CanGetCurrentLocation = x3.Element(ns2 + "canGetCurrentLocation").Value == "true",
                                                       CanComunicaVerification = x3.Element(ns2 + "canComunicaVerification").Value == "true",

                                                   }).First(),
                                                 MailContactData = x2.Element(ns2 + "mailContactData").Value,
                                                 MobileContactData = x2.Element(ns2 + "mobileContactData").Value,
                                                 TelephoneContactData = x2.Element(ns2 + "telephoneContactData").Value,
                                                 FaxContactData = x2.Element(ns2 + "faxContactData").Value,
                                                 Address = x2.Element(ns2 + "address").Value,
                                                 AddressNumber = x2.Element(ns2 + "addressNumber").Value,
                                                 AddressPrefix = x2.Element(ns2 + "addressPrefix").Value,
                                                 Zip = x2.Element(ns2 + "zip").Value,
                                                 Country = long.Parse(x2.Element(ns2 + "country").Value),
                                                 GeoLevel1 = long.Parse(x2.Element(ns2 + "geoLevel1").Value),
                                                 GeoLevel2 = long.Parse(x2.Element(ns2 + "geoLevel2").Value),
                                                 GeoLevel3 = long.Parse(x2.Element(ns2 + "geoLevel3").Value),
                                                 GeoLevel4 = long.Parse(x2.Element(ns2 + "geoLevel4").Value),
                                                 GeoLevel5 = long.Parse(x2.Element(ns2 + "geoLevel5").Value),
                                                 FacebookId = x2.Element(ns2 + "facebookId").Value,
                                                 TwitterId = x2.Element(ns2 + "twitterId").Value,
                                                 InstagramId = x2.Element(ns2 + "instagramId").Value,
                                                 YoutubeId = x2.Element(ns2 + "youtubeId").Value,
                                                 InterestArea =
                                                   (from x3 in x2.Descendants(ns2 + "interestAreas")
                                                    select new PersonalInfoInterestArea
                                                    {
                                                        // Unlike the other sections, interest areas are
                                                        // matched by full namespaced name and collected with
                                                        // ToList. Zero interestAreas elements therefore give
                                                        // an empty list rather than an exception, though
                                                        // each one present still needs an id and an active
                                                        // element.
                                                        Id = long.Parse(x3.Element(ns2 + "id").Value),
                                                        Active = x3.Element(ns2 + "active").Value == "true"
                                                    }).ToList(),

                                             }).First(),

                                         CustomerAreaFlags =
                                            (from x2 in x1.Descendants(ns2 + "customerAreaFlags")
                                             select new CustomerAreaFlags
                                             {
                                                 // customerAreaFlags is matched by namespaced name,
                                                 // yet First() still makes it required. Flags here is
                                                 // an int, wider than the 16-bit privacy Flags, and
                                                 // the platform booleans follow the same exact "true"
                                                 // rule.
                                                 Flags = int.Parse(x2.Element(ns2 + "flags").Value),
                                                 UseWeb = x2.Element(ns2 + "useWeb").Value == "true",
                                                 UseiOS = x2.Element(ns2 + "useiOS").Value == "true",
                                                 UseAndroid = x2.Element(ns2 + "useAndroid").Value == "true",
                                                 UseJME = x2.Element(ns2 + "useJME").Value == "true",
                                                 UseBB = x2.Element(ns2 + "useBB").Value == "true",
                                             }).First()
                                         ,
                                          
                                     }).First()

                            }).First();
            // The whole nested object has already been built by the outer First(), so nothing here
            // is evaluated lazily after return.
            return response;
        }




    }

}
