/*
 * Builds a SOAP request that searches customers by cellphone, and maps the SOAP response onto a
 * SearchCustomerByPersonalDataByCampaignRP. Body writes the envelope from SessionID, CellPhone and
 * an optional Pagination. HandleResonde loads the returned string into an XDocument and maps it
 * onto nested model objects: a customer list in which each customer carries one balance record and
 * one personal-info record, and the personal-info record holds one privacy record plus lists of
 * interest areas and dynamic fields. Every scalar field the parser reads must be present and well
 * formed, while the lists may be empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Response;
using bravovan;
using bravovan.Model;
using Rallanix.WSClient;
using Rallanix.Common;

namespace Rallanix.WSClient.Terminal.Request
{
    /// <summary>
    /// Body reads SessionID, CellPhone and Pagination each time it runs, so they must be set before
    /// that call.
    /// </summary>
    public class SearchCustomerByPersonalDataByCampaignRQ : TerminalRQ<SearchCustomerByPersonalDataByCampaignRP>
    {
        /// <summary>
        /// Written into the cellphone element XML-escaped, with no other formatting or validation
        /// here.
        /// </summary>
        public string CellPhone { get; set; }
        /// <summary>
        /// When null, Body writes no pagination content at all; when set, its toXMLString2 output
        /// goes right after the cellphone element, inside the request element.
        /// </summary>
        public Pagination Pagination { get; set; }

        public SearchCustomerByPersonalDataByCampaignRQ()
            : base()
        {

        }

        /// <summary>
        /// Binds prefix fid to Settings.TERMINAL_AREA_NS and fid1 to Settings.TERMINAL_AREA_NS2 and
        /// returns the whole envelope as one string. Example: CellPhone "a&amp;b" is sent as
        /// a&amp;amp;b. A null CellPhone yields an empty cellphone element, because
        /// SecurityElement.Escape returns null and interpolation writes null as an empty string.
        /// </summary>
        protected override string Body()
        {
            // SessionID is inserted into the envelope as it is; CellPhone is XML-escaped. The
            // commented-out filters are XML comments inside the payload, so the service sees only
            // sessionID, cellphone and any pagination.
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.TERMINAL_AREA_NS}' xmlns:fid1='{Settings.TERMINAL_AREA_NS2}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:SearchCustomerByPersonalDataByCampaignRequest>
                                 <fid:sessionID>{SessionID}</fid:sessionID>
                                 <!--<fid:name>?</fid:name>
                                 <fid:surname>?</fid:surname>
                                 <fid:birthdate>?</fid:birthdate>
                                 <fid:birthdateDay>?</fid:birthdateDay>
                                 <fid:birthdateMonth>?</fid:birthdateMonth>
                                 <fid:birthdateYear>?</fid:birthdateYear>
                                 <fid:email>?</fid:email>-->
                                 <fid:cellphone>{System.Security.SecurityElement.Escape(CellPhone)}</fid:cellphone>
                                 <!--<fid:facebookId>?</fid:facebookId>
                                 <fid:campaignID>?</fid:campaignID>-->
                                 {(Pagination != null ? Pagination.toXMLString2() : "")}
                              </fid:SearchCustomerByPersonalDataByCampaignRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }

        /// <summary>
        /// Maps the response text with one LINQ query and catches nothing, so any deviation reaches
        /// the caller as an exception. A missing response element, or a customer without
        /// balanceData, personalInfo or privacy, makes First throw InvalidOperationException. A
        /// missing scalar element makes .Value throw NullReferenceException. Non-numeric text makes
        /// Parse throw FormatException, and a status of 40000 overflows short and throws
        /// OverflowException. A response with no customerList elements is valid and gives an empty
        /// CustomerList.
        /// </summary>
        protected override SearchCustomerByPersonalDataByCampaignRP HandleResonde(string responseString)
        {
            XDocument doc;
            // With CheckCharacters off, characters outside the XML character range do not stop the
            // load, but malformed markup still throws XmlException.
            XmlReaderSettings settings = new XmlReaderSettings
            {
                CheckCharacters = false,
            };

            // The whole tree is loaded into memory here, so the queries below no longer depend on
            // the reader, which is disposed at the end of this block.
            using (StringReader stringReader = new StringReader(responseString))
            using (XmlReader xmlReader = XmlReader.Create(stringReader, settings))
            {
                // Load it into the XDocument
                doc = XDocument.Load(xmlReader);
            }

            // These strings use the "{namespace}" expanded-name form, so ns2 + "id" converts to an
            // XName with namespace TERMINAL_AREA_NS2 and local name id. answerCode is looked up in
            // the first namespace and every customer field in the second. An element in another
            // namespace, or in none, is not found, and its .Value throws.
            var ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // Container elements are matched by local name alone, at any depth and in any
            // namespace, while leaf fields need the exact namespace. Descendants searches the
            // whole subtree, so First takes the earliest balanceData, personalInfo or privacy
            // element in document order, even a deeper one. interestAreas and
            // customerDynamicFields are matched by their namespace-qualified name instead, and
            // either list may be empty. A boolean is true only for the exact text "true", so
            // "True" or "1" becomes false.
            SearchCustomerByPersonalDataByCampaignRP res = doc.Descendants().Where(x => x.Name.LocalName == "SearchCustomerByPersonalDataByCampaignResponse").Select(x => new SearchCustomerByPersonalDataByCampaignRP
            {
                AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                CustomerList = x.Descendants().Where(x1 => x1.Name.LocalName == "customerList")
                .Select(x1 => new CustomerTerminal
                {
                    Id = long.Parse(x1.Element(ns2 + "id").Value),
                    CampaignId = long.Parse(x1.Element(ns2 + "campaignId").Value),
                    Card = x1.Element(ns2 + "card").Value,
                    Status = short.Parse(x1.Element(ns2 + "status").Value),
                    FidelyCode = x1.Element(ns2 + "fidelyCode").Value,
                    ParentCustomerId = long.Parse(x1.Element(ns2 + "parentCustomerId").Value),
                    MlmCustomerId = long.Parse(x1.Element(ns2 + "mlmCustomerId").Value),
                    ZoneId = long.Parse(x1.Element(ns2 + "zoneId").Value),
                    ZoneForeignId = long.Parse(x1.Element(ns2 + "zoneForeignId").Value),
                    Customer_area_status = int.Parse(x1.Element(ns2 + "customer_area_status").Value),
                    TotalExchangedPrizes = int.Parse(x1.Element(ns2 + "totalExchangedPrizes").Value),
                    IssuedDate = x1.Element(ns2 + "issuedDate").Value,
                    BalanceData = x1.Descendants().Where(x2 => x2.Name.LocalName == "balanceData")
                        .Select(x2 => new CustomerBalanceTerminal
                        {
                            Category = int.Parse(x2.Element(ns2 + "category").Value),
                            Status = short.Parse(x2.Element(ns2 + "status").Value),
                            CardType = short.Parse(x2.Element(ns2 + "cardType").Value),
                            PointsCharged = x2.Element(ns2 + "pointsCharged").Value.ConvertDouble(),
                            PointsUsed = x2.Element(ns2 + "pointsUsed").Value.ConvertDouble(),
                            CreditsCharged = x2.Element(ns2 + "creditsCharged").Value.ConvertDouble(),
                            CreditsUsed = x2.Element(ns2 + "creditsUsed").Value.ConvertDouble(),
                            CreditsGiftCharged = x2.Element(ns2 + "creditsGiftCharged").Value.ConvertDouble(),
                            CreditsGiftUsed = x2.Element(ns2 + "creditsGiftUsed").Value.ConvertDouble(),
                            RechargesCard = x2.Element(ns2 + "rechargesCard").Value.ConvertDouble(),
                            UsesCard = short.Parse(x2.Element(ns2 + "usesCard").Value),
                            Balance_points = x2.Element(ns2 + "balance_points").Value.ConvertDouble(),
                            Balance_credits = x2.Element(ns2 + "balance_credits").Value.ConvertDouble(),
                            Balance_gift_credits = x2.Element(ns2 + "balance_gift_credits").Value.ConvertDouble(),
                            Total_money_in_sale = x2.Element(ns2 + "total_money_in_sale").Value.ConvertDouble(),
                            Paid_money_in_sale = x2.Element(ns2 + "paid_money_in_sale").Value.ConvertDouble(),
                            PointsChargedCount = int.Parse(x2.Element(ns2 + "pointsChargedCount").Value),
                            PointsUsedCount = int.Parse(x2.Element(ns2 + "pointsUsedCount").Value),
                            creditsUsedCount = int.Parse(x2.Element(ns2 + "creditsUsedCount").Value),
                            creditsGiftUsedCount = int.Parse(x2.Element(ns2 + "creditsGiftUsedCount").Value),
                            PointsToExpire = x2.Element(ns2 + "pointsToExpire").Value.ConvertDouble(),
                            ExpiredPoints = x2.Element(ns2 + "expiredPoints").Value.ConvertDouble(),
                            PointsToMoney = x2.Element(ns2 + "pointsToMoney").Value.ConvertDouble(),
                        }).First(),
                    PersonalInfo = x1.Descendants().Where(x2 => x2.Name.LocalName == "personalInfo")
                    .Select(x2 => new CustomerPersonalInfo
                    {
                        IdentityCard = x2.Element(ns2 + "identityCard").Value,
                        Name = x2.Element(ns2 + "name").Value,
                        Surname = x2.Element(ns2 + "surname").Value,
                        Gender = x2.Element(ns2 + "gender").Value,
                        Birthdate = x2.Element(ns2 + "birthdate").Value.ParseDate(),
                        Notes = x2.Element(ns2 + "notes").Value,
                        UserName = x2.Element(ns2 + "userName").Value,
                        Privacy = x2.Descendants().Where(x3 => x3.Name.LocalName == "privacy")
                        .Select(x3 => new PersonalInfoPrivacy
                        {
                            Flags = short.Parse(x3.Element(ns2 + "flags").Value),
                            UsedForPromotions = x3.Element(ns2 + "usedForPromotions").Value == "true",
                            UsedForStatistics = x3.Element(ns2 + "usedForStatistics").Value == "true",
                            UsedByOthers = x3.Element(ns2 + "usedByOthers").Value == "true",
                            CanGetCurrentLocation = x3.Element(ns2 + "canGetCurrentLocation").Value == "true",
                            CanComunicaVerification = x3.Element(ns2 + "canComunicaVerification").Value == "true"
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
                        InterestArea = x2.Descendants(ns2 + "interestAreas").Select(x3 => new PersonalInfoInterestArea
                        {
                            Id = long.Parse(x3.Element(ns2 + "id").Value),
                            Active = x3.Element(ns2 + "active").Value == "true",
                        })
                        .ToList(),
                        DynamicFieldList = x2.Descendants(ns2 + "customerDynamicFields")
                        .Select(x3 => new PersonalInfoDynamicField
                        {
                            Id = long.Parse(x3.Element(ns2 + "id").Value),
                            Value = x3.Element(ns2 + "value").Value,
                        })
                        .ToList(),
                    }).First()
                })
                .ToList()
            }).First();

            // res is never null: First either returns the object built by Select or throws.
            return res;
        }
    }
}
