/*
 * Sends a search by card number to a terminal SOAP service and turns the reply into a
 * SearchCustomerByCardRP. Body builds the request envelope from the session ID, the card and
 * optional pagination. HandleResonde loads the reply text into an XDocument and maps its elements
 * onto the customer, balance, personal-info, privacy and pagination model types. The two namespace
 * strings from Settings must match both the prefixes written by Body and the names HandleResonde
 * looks up. A reply with no customers gives an empty list, but the reply must still carry a
 * pagination block.
 */
using bravovan;
using bravovan.Model;
using Rallanix.Common;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Response;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.Terminal.Request
{
    /// <summary>
    /// Ties the request to its response type through the TerminalRQ generic argument, so
    /// HandleResonde must return a SearchCustomerByCardRP.
    /// </summary>
    public class SearchCustomerByCardRQ: TerminalRQ<SearchCustomerByCardRP>
    {
        /// <summary>
        /// Card number sent in the request; Body escapes it, so a value such as "A&amp;B" goes out
        /// as "A&amp;amp;B".
        /// </summary>
        public string Card
        {
            get;
            set;
        }

        /// <summary>
        /// Optional paging for the request; when null, Body leaves the pagination part out of the
        /// envelope. HandleResonde sets Pagination on the response it builds, not on this request.
        /// </summary>
        public Pagination Pagination
        {
            get;
            set;
        }

        public SearchCustomerByCardRQ()
        {

        }

        /// <summary>
        /// Builds the envelope by string concatenation. SecurityElement.Escape turns &lt;, &gt;,
        /// &amp;, quotes and apostrophes in SessionID and Card into entities, so they cannot break
        /// the markup. The namespace strings from Settings are inserted as they are.
        /// </summary>
        protected override string Body()
        {
            // The fid and fid1 prefixes are bound to TERMINAL_AREA_NS and TERMINAL_AREA_NS2, the
            // same namespaces HandleResonde uses to read the reply.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.TERMINAL_AREA_NS + @"' xmlns:fid1='" + Settings.TERMINAL_AREA_NS2 + @"'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:SearchCustomerByCardRequest>
                                 <fid:sessionID>" + SecurityElement.Escape(SessionID) + @"</fid:sessionID>
                                 <fid:card>" + SecurityElement.Escape(Card) + @"</fid:card>
                                 " + (Pagination != null ? Pagination.toXMLString2() : "") + @"
                              </fid:SearchCustomerByCardRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }

        /// <summary>
        /// Throws instead of returning null when the reply is incomplete. Each field is read with
        /// Element(...).Value, so a missing child element raises NullReferenceException. The
        /// numeric Parse calls throw FormatException on empty or non-numeric text, and each First
        /// call throws InvalidOperationException when nothing matches.
        /// </summary>
        protected override SearchCustomerByCardRP HandleResonde(string responseString)
        {
            // Declared outside the using blocks so the loaded document stays available after both
            // readers are disposed.
            XDocument doc;

            using (var sreader = new StringReader(responseString))
            {
                // With CheckCharacters off, character references outside the legal XML character
                // range do not make loading throw.
                var settings = new XmlReaderSettings { CheckCharacters = false };

                using (var reader = XmlReader.Create(sreader, settings))
                {
                    // Load reads the whole reply into memory, so closing the readers afterwards
                    // does not affect the document.
                    doc = XDocument.Load(reader);
                }
            }

            // Braces around the URI give XName's expanded-name form. For example, ns +
            // "answerCode" becomes "{uri}answerCode" and matches answerCode only in that
            // namespace.
            string ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            // Child fields of customers, balances, personal info and pagination are read in this
            // second namespace.
            string ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // The response element is found by local name at any depth, ignoring its namespace,
            // and only the first match is mapped. The customer list is built only if customerList
            // is a direct child in ns. Each customerList element found at any depth then becomes
            // one CustomerTerminal, so two such elements give two customers. Each customer takes
            // only the first balanceData and the first personalInfo beneath it, and each
            // personalInfo takes the first privacy beneath it. Boolean flags are true only for the
            // exact text "true", so "True" or "1" give false. Unlike the other lookups,
            // interestAreas is matched by qualified name in ns2, and every match becomes one list
            // entry. Pagination is the first pagination element anywhere under the response, and
            // it is required even when the customer list is empty.
            return doc.Descendants()
                .Where(x => x.Name.LocalName == "SearchCustomerByCardResponse")
                .Select(x => new SearchCustomerByCardRP
                {
                    AnswerCode = Int32.Parse(x.Element(ns + "answerCode").Value),
                    CustomerList = x.Element(ns + "customerList") != null ? x.Descendants()
                        .Where(x1 => x1.Name.LocalName == "customerList")
                        .Select(x1 => new CustomerTerminal
                        {
                            Id = Int64.Parse(x1.Element(ns2 + "id").Value),
                            CampaignId = Int64.Parse(x1.Element(ns2 + "campaignId").Value),
                            Card = x1.Element(ns2 + "card").Value,
                            Status = Int16.Parse(x1.Element(ns2 + "status").Value),
                            FidelyCode = x1.Element(ns2 + "fidelyCode").Value,
                            ParentCustomerId = Int64.Parse(x1.Element(ns2 + "parentCustomerId").Value),
                            MlmCustomerId = Int64.Parse(x1.Element(ns2 + "mlmCustomerId").Value),
                            ZoneId = Int64.Parse(x1.Element(ns2 + "zoneId").Value),
                            ZoneForeignId = Int64.Parse(x1.Element(ns2 + "zoneForeignId").Value),
                            Customer_area_status = Int32.Parse(x1.Element(ns2 + "customer_area_status").Value),
                            TotalExchangedPrizes = Int32.Parse(x1.Element(ns2 + "totalExchangedPrizes").Value),

                            IssuedDate = x1.Element(ns2 + "issuedDate").Value,

                            BalanceData = x1.Descendants()
                                .Where(x2 => x2.Name.LocalName == "balanceData")
                                .Select(x2 => new CustomerBalanceTerminal
                                {

                                    Category = Int32.Parse(x2.Element(ns2 + "category").Value),
                                    Status = Int16.Parse(x2.Element(ns2 + "status").Value),
                                    CardType = Int16.Parse(x2.Element(ns2 + "cardType").Value),
                                    PointsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "pointsCharged").Value),
                                    PointsUsed = Utilities.ConvertDouble(x2.Element(ns2 + "pointsUsed").Value),
                                    CreditsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "creditsCharged").Value),
                                    CreditsUsed = Utilities.ConvertDouble(x2.Element(ns2 + "creditsUsed").Value),
                                    CreditsGiftCharged = Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftCharged").Value),
                                    CreditsGiftUsed = Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftUsed").Value),
                                    RechargesCard = Utilities.ConvertDouble(x2.Element(ns2 + "rechargesCard").Value),
                                    UsesCard = Int16.Parse(x2.Element(ns2 + "usesCard").Value),
                                    Balance_points = Utilities.ConvertDouble(x2.Element(ns2 + "balance_points").Value),
                                    Balance_credits = Utilities.ConvertDouble(x2.Element(ns2 + "balance_credits").Value),
                                    Balance_gift_credits = Utilities.ConvertDouble(x2.Element(ns2 + "balance_gift_credits").Value),
                                    Total_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2 + "total_money_in_sale").Value),
                                    Paid_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2 + "paid_money_in_sale").Value),
                                    PointsChargedCount = Int32.Parse(x2.Element(ns2 + "pointsChargedCount").Value),
                                    PointsUsedCount = Int32.Parse(x2.Element(ns2 + "pointsUsedCount").Value),
                                    creditsUsedCount = Int32.Parse(x2.Element(ns2 + "creditsUsedCount").Value),
                                    creditsGiftUsedCount = Int32.Parse(x2.Element(ns2 + "creditsGiftUsedCount").Value),
                                    PointsToExpire = Utilities.ConvertDouble(x2.Element(ns2 + "pointsToExpire").Value),
                                    ExpiredPoints = Utilities.ConvertDouble(x2.Element(ns2 + "expiredPoints").Value),
                                    PointsToMoney = Utilities.ConvertDouble(x2.Element(ns2 + "pointsToMoney").Value),


                                }).First(),
                            PersonalInfo = x1.Descendants()
                                .Where(x2 => x2.Name.LocalName == "personalInfo")
                                .Select(x2 => new CustomerPersonalInfo
                                {
                                    IdentityCard = x2.Element(ns2 + "identityCard").Value,
                                    Name = x2.Element(ns2 + "name").Value,
                                    Surname = x2.Element(ns2 + "surname").Value,
                                    Gender = x2.Element(ns2 + "gender").Value,
                                    Birthdate = Utilities.ParseDate(x2.Element(ns2 + "birthdate").Value),
                                    Notes = x2.Element(ns2 + "notes").Value,
                                    UserName = x2.Element(ns2 + "userName").Value,

                                    Privacy = x2.Descendants()
                                        .Where(x3 => x3.Name.LocalName == "privacy")
                                        .Select(x3 => new PersonalInfoPrivacy
                                        {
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
                                    Country = Int64.Parse(x2.Element(ns2 + "country").Value),
                                    GeoLevel1 = Int64.Parse(x2.Element(ns2 + "geoLevel1").Value),
                                    GeoLevel2 = Int64.Parse(x2.Element(ns2 + "geoLevel2").Value),
                                    GeoLevel3 = Int64.Parse(x2.Element(ns2 + "geoLevel3").Value),
                                    GeoLevel4 = Int64.Parse(x2.Element(ns2 + "geoLevel4").Value),
                                    GeoLevel5 = Int64.Parse(x2.Element(ns2 + "geoLevel5").Value),

                                    FacebookId = x2.Element(ns2 + "facebookId").Value,
                                    TwitterId = x2.Element(ns2 + "twitterId").Value,
                                    InstagramId = x2.Element(ns2 + "instagramId").Value,
                                    YoutubeId = x2.Element(ns2 + "youtubeId").Value,
                                    InterestArea = x2.Descendants(ns2 + "interestAreas")
                                        .Select(x3 => new PersonalInfoInterestArea
                                        {
                                            Id = Int64.Parse(x3.Element(ns2 + "id").Value),
                                            Active = x3.Element(ns2 + "active").Value == "true"
                                        }).ToList()


                                }).First()
                        }).ToList()
                        : new List<CustomerTerminal>(),
                    Pagination = x.Descendants()
                        .Where(x1 => x1.Name.LocalName == "pagination")
                        .Select(x1 => new Pagination
                            {
                                InitLimit = Int32.Parse(x1.Element(ns2 + "initLimit").Value),
                                RowCount = Int32.Parse(x1.Element(ns2 + "rowCount").Value),
                                RecordsTotal = Int32.Parse(x1.Element(ns2 + "recordsTotal").Value),
                                ActualPage = Int32.Parse(x1.Element(ns2 + "actualPage").Value),
                                TotalPages = Int32.Parse(x1.Element(ns2 + "totalPages").Value)
                            }).First()
                }).First();
        }
    }
}
