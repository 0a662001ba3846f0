/*
 * Builds a terminal SOAP request that searches customers by any mix of personal data, and turns
 * the SOAP reply into a SearchCustomerByPersonalDataRP. Body writes the envelope from whichever
 * properties are set. HandleResonde reads the response text into a list of CustomerTerminal
 * objects, each with its balance, personal info, privacy settings, interest areas and dynamic
 * fields. Both methods override TerminalRQ members, and Body reads SessionID from that base, so
 * SessionID must be set before the body is built. Parsing expects a complete reply: a missing
 * required element or an unparsable number throws instead of giving a partial result.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using Rallanix.Common;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Response;

namespace Rallanix.WSClient.Terminal.Request
{
    /// <summary>
    /// The search criteria are the nullable properties below. Each one left null is left out of the
    /// request, so a request with no criteria and no pagination carries only the session ID.
    /// </summary>
    public class SearchCustomerByPersonalDataRQ : TerminalRQ<SearchCustomerByPersonalDataRP>
    {

        public SearchCustomerByPersonalDataRQ() : base()
        {
        }

        public String Name { get; set; }
        public String Surname { get; set; }
        /// <summary>
        /// BirthDate sends a full date through Utilities.DateFormat, while the three parts below
        /// send day, month and year as separate elements. Both forms may be set at once, and each
        /// is written only when it has a value.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public short? BirthDateDay { get; set; }
        public short? BirthDateMonth { get; set; }
        public short? BirthDateYear { get; set; }
        public String Email { get; set; }
        public String Cellphone { get; set; }
        public String FacebookId { get; set; }
        public String Card { get; set; }
        /// <summary>
        /// When set, the XML from toXMLString2 is inserted as it stands at the end of the request
        /// element.
        /// </summary>
        public bravovan.Model.Pagination Pagination { get; set; }

        /// <summary>
        /// Builds the SOAP envelope by string concatenation. Text criteria go through
        /// SecurityElement.Escape so markup characters cannot break the document; for example, Name
        /// "O'Neil &amp; Co" is written as "O&amp;apos;Neil &amp;amp; Co". Each criterion is tested
        /// with != null, so an empty string still produces an empty element such as
        /// &lt;fid:name&gt;&lt;/fid:name&gt;, which is not the same as leaving the criterion out.
        /// </summary>
        protected override string Body()
        {
            // The fid prefix maps to TERMINAL_AREA_NS and fid1 to TERMINAL_AREA_NS2, and every
            // element written here uses fid. Numeric parts go through string.Format, so
            // BirthDateMonth = 3 gives <fid:birthdateMonth>3</fid:birthdateMonth>.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.TERMINAL_AREA_NS + "' xmlns:fid1='" + Settings.TERMINAL_AREA_NS2 + @"'>
                   <soapenv:Header/>
                   <soapenv:Body>
                      <fid:SearchCustomerByPersonalDataRequest>
                         <fid:sessionID>" + SessionID + @"</fid:sessionID>
                         " + (Name != null ? "<fid:name>" + SecurityElement.Escape(Name) + "</fid:name>" : "") + @"
                         " + (Surname != null ? "<fid:surname>" + SecurityElement.Escape(Surname) + "</fid:surname>" : "") + @"
                         " + (BirthDate.HasValue ? "<fid:birthdate>" + Utilities.DateFormat(BirthDate.Value) + "</fid:birthdate>" : "") + @"
                         " + (BirthDateDay.HasValue ? string.Format("<fid:birthdateDay>{0}</fid:birthdateDay>", BirthDateDay.Value) : "") + @"
                         " + (BirthDateMonth.HasValue ? string.Format("<fid:birthdateMonth>{0}</fid:birthdateMonth>", BirthDateMonth.Value) : "") + @"
                         " + (BirthDateYear.HasValue ? string.Format("<fid:birthdateYear>{0}</fid:birthdateYear>", BirthDateYear.Value) : "") + @"
                         " + (Email != null ? "<fid:email>" + SecurityElement.Escape(Email) + "</fid:email>" : "") + @"
                         " + (Cellphone != null ? "<fid:cellphone>" + SecurityElement.Escape(Cellphone) + "</fid:cellphone>" : "") + @"              
                         " + (FacebookId != null ? "<fid:facebookId>" + SecurityElement.Escape(FacebookId) + "</fid:facebookId>" : "") + @"              
                         " + (Card != null ? "<fid:card>" + SecurityElement.Escape(Card) + "</fid:card>" : "") + @"                                       
                         " + (Pagination != null ? Pagination.toXMLString2() : "") + @"
                      </fid:SearchCustomerByPersonalDataRequest>
                   </soapenv:Body>
                </soapenv:Envelope>";

        }

        /// <summary>
        /// Turns the raw response text into the result object. It loads the whole text into an
        /// XDocument, finds the response element by local name, and maps each customerList element
        /// under it to a CustomerTerminal. Every element read through Element(...).Value must be
        /// present, or .Value is read on null and throws. Numeric text must parse, or int.Parse,
        /// long.Parse and short.Parse throw FormatException.
        /// </summary>
        protected override SearchCustomerByPersonalDataRP HandleResonde(String responseString)
        {

            XDocument doc;
            // With CheckCharacters = false the reader does not reject characters outside the XML
            // character range, so such characters in customer text do not stop the load.
            var settings = new XmlReaderSettings { CheckCharacters = false };
            // The readers are disposed once XDocument.Load has read everything into memory, and
            // doc is only used after both using blocks have closed.
            using (StringReader sreader = new StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(sreader, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }

            // The namespaces are kept in {uri} form, so ns + "answerCode" converts to a fully
            // qualified XName. The answer code is read from ns, and all customer fields are read
            // from ns2.
            var ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // Container elements are matched by LocalName, which ignores their namespace, while
            // leaf elements are looked up by qualified name and must match exactly. First() throws
            // InvalidOperationException when the response, a customer's balanceData or
            // personalInfo, or the privacy element is missing, and only the first of each is kept.
            // Booleans are true only for the exact text "true", so "True" or "1" read as false.
            // Interest areas and dynamic fields are found by their ns2 names and become empty
            // lists when none exist.
            return doc.Descendants().Where(x => x.Name.LocalName == "SearchCustomerByPersonalDataResponse")
            .Select(x => new SearchCustomerByPersonalDataRP()
            {
                AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                CustomerList = x.Descendants().Where(x1 => x1.Name.LocalName == "customerList").Select(x1 =>
                    new CustomerTerminal()
                    {
                        Id = long.Parse(x1.Element(ns2+"id").Value),
                        CampaignId = long.Parse(x1.Element(ns2+"campaignId").Value),
                        Card = x1.Element(ns2+"card").Value,
                        Status = short.Parse(x1.Element(ns2+"status").Value),
                        FidelyCode = x1.Element(ns2+"fidelyCode").Value,
                        ParentCustomerId = long.Parse(x1.Element(ns2+"parentCustomerId").Value),
                        MlmCustomerId = long.Parse(x1.Element(ns2+"mlmCustomerId").Value),
                        ZoneId = long.Parse(x1.Element(ns2 + "zoneId").Value),
                        ZoneForeignId = long.Parse(x1.Element(ns2 + "zoneForeignId").Value),
                        Customer_area_status = int.Parse(x1.Element(ns2 + "customer_area_status").Value),
                        TotalExchangedPrizes = int.Parse(x1.Element(ns2 + "totalExchangedPrizes").Value),
                        IssuedDate = x1.Element(ns2 + "issuedDate").Value,
                        BalanceData = x1.Descendants().Where(x2 => x2.Name.LocalName == "balanceData").Select(x2 => new CustomerBalanceTerminal()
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
                            Balance_points = Utilities.ConvertDouble(x2.Element(ns2+"balance_points").Value),
                            Balance_credits = Utilities.ConvertDouble(x2.Element(ns2+"balance_credits").Value),
                            Balance_gift_credits = Utilities.ConvertDouble(x2.Element(ns2+"balance_gift_credits").Value),
                            Total_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2+"total_money_in_sale").Value),
                            Paid_money_in_sale = Utilities.ConvertDouble(x2.Element(ns2+"paid_money_in_sale").Value),
                            PointsChargedCount = int.Parse(x2.Element(ns2+"pointsChargedCount").Value),
                            PointsUsedCount = int.Parse(x2.Element(ns2+"pointsUsedCount").Value),
                            creditsUsedCount = int.Parse(x2.Element(ns2+"creditsUsedCount").Value),
                            creditsGiftUsedCount = int.Parse(x2.Element(ns2+"creditsGiftUsedCount").Value),
                            PointsToExpire = Utilities.ConvertDouble(x2.Element(ns2+"pointsToExpire").Value),
                            ExpiredPoints = Utilities.ConvertDouble(x2.Element(ns2+"expiredPoints").Value),
                            PointsToMoney = Utilities.ConvertDouble(x2.Element(ns2+"pointsToMoney").Value)
                        }).First()
                        , 
                        PersonalInfo = x1.Descendants().Where(x2 => x2.Name.LocalName == "personalInfo").Select(x2 => new CustomerPersonalInfo()
                        {
                            IdentityCard = x2.Element(ns2 + "identityCard").Value,
                            Name = x2.Element(ns2 + "name").Value,
                            Surname = x2.Element(ns2 + "surname").Value,
                            Gender = x2.Element(ns2 + "gender").Value,
                            Birthdate = Utilities.ParseDate(x2.Element(ns2+"birthdate").Value),
                            Notes = x2.Element(ns2 + "notes").Value,
                            UserName = x2.Element(ns2 + "userName").Value,
                            Privacy = x2.Descendants().Where(x3 => x3.Name.LocalName == "privacy").Select(x3 => new PersonalInfoPrivacy()
                            {
                                Flags = short.Parse(x3.Element(ns2 + "flags").Value),
                                UsedForPromotions = x3.Element(ns2 + "usedForPromotions").Value=="true",
                                UsedForStatistics = x3.Element(ns2 + "usedForStatistics").Value=="true",
                                UsedByOthers = x3.Element(ns2 + "usedByOthers").Value=="true",
                                CanGetCurrentLocation = x3.Element(ns2+"canGetCurrentLocation").Value=="true",
                                CanComunicaVerification = x3.Element(ns2+"canComunicaVerification").Value=="true"
                            }).First(),
                            MailContactData = x2.Element(ns2+"mailContactData").Value,
                            MobileContactData = x2.Element(ns2+"mobileContactData").Value,
                            TelephoneContactData = x2.Element(ns2+"telephoneContactData").Value,
                            FaxContactData = x2.Element(ns2+"faxContactData").Value,
                            Address = x2.Element(ns2+"address").Value,
                            AddressNumber = x2.Element(ns2+"addressNumber").Value,
                            AddressPrefix = x2.Element(ns2+"addressPrefix").Value,
                            Zip = x2.Element(ns2+"zip").Value,
                            Country = long.Parse(x2.Element(ns2+"country").Value),
                            GeoLevel1 = long.Parse(x2.Element(ns2+"geoLevel1").Value),
                            GeoLevel2 = long.Parse(x2.Element(ns2+"geoLevel2").Value),
                            GeoLevel3 = long.Parse(x2.Element(ns2+"geoLevel3").Value),
                            GeoLevel4 = long.Parse(x2.Element(ns2+"geoLevel4").Value),
                            GeoLevel5 = long.Parse(x2.Element(ns2+"geoLevel5").Value),
                            FacebookId = x2.Element(ns2+"facebookId").Value,
                            TwitterId = x2.Element(ns2+"twitterId").Value,
                            InstagramId = x2.Element(ns2+"instagramId").Value,
                            YoutubeId = x2.Element(ns2+"youtubeId").Value,
                            InterestArea = x2.Descendants(ns2+"interestAreas").Select(x3 => new PersonalInfoInterestArea()
                            {
                                Id = long.Parse(x3.Element(ns2 + "id").Value),
                                Active = x3.Element(ns2 + "active").Value == "true"
                            }).ToList(),
                            DynamicFieldList = x2.Descendants(ns2 + "customerDynamicFields").Select(x3 => new PersonalInfoDynamicField()
                            {
                                Id = long.Parse(x3.Element(ns2 + "id").Value),
                                Value = x3.Element(ns2 + "value").Value
                            }).ToList()

                        }).First()

                    }).ToList()

            }).First();
        }
    }
}
