/*
 * Builds a SOAP request that searches for customers by identity card and turns the XML reply into
 * a SearchCustomerByIdentityCardRP. Body assembles the envelope from SessionID, IdentityCard and
 * an optional Pagination block. HandleResonde loads the reply text into an XDocument and maps the
 * first SearchCustomerByIdentityCardResponse element, with its nested customer, balance and
 * personal-info elements, onto model objects. Both methods override members of TerminalRQ, which
 * is typed with the response class this request produces.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Security;

using bravovan;

using Rallanix.WSClient.Terminal.Response;
using Rallanix.WSClient.Model;
using bravovan.Model;
using Rallanix.Common;

namespace Rallanix.WSClient.Terminal.Request
{
 public class SearchCustomerByIdentityCardRQ : TerminalRQ<SearchCustomerByIdentityCardRP>
 {
  /// <summary>
  /// Sent escaped inside fid:identityCard; SecurityElement.Escape returns null for null, so a null
  /// card is sent as an empty element.
  /// </summary>
  public string IdentityCard { get; set; }
  /// <summary>
  /// Optional paging block; when it is set, its toXMLString2 output is placed unchanged inside the
  /// request element.
  /// </summary>
  public Pagination Pagination { get; set; }

  /// <summary>
  /// Has no setup of its own, so IdentityCard and Pagination stay at their defaults until the
  /// caller assigns them.
  /// </summary>
  public SearchCustomerByIdentityCardRQ()
  {

  }

  /// <summary>
  /// The fid and fid1 prefixes are bound to the two namespace settings; the request element and its
  /// sessionID and identityCard children use fid.
  /// </summary>
  protected override string Body()
  {
   // SessionID and the output of toXMLString2 are inserted as they are. Only IdentityCard is
   // escaped, so '&' in a card number becomes "&amp;". When Pagination is null, no paging element
   // is sent.
   return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.TERMINAL_AREA_NS + @"' xmlns:fid1='" + Settings.TERMINAL_AREA_NS2 + @"'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:SearchCustomerByIdentityCardRequest>
                                 <fid:sessionID>" + SessionID + @"</fid:sessionID>
                                 <fid:identityCard>" + SecurityElement.Escape(IdentityCard) + @"</fid:identityCard>
                                 " + (Pagination != null ? Pagination.toXMLString2() : "") + @"
                              </fid:SearchCustomerByIdentityCardRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
  }

  /// <summary>
  /// Any missing or malformed value makes the call throw instead of returning a partial result.
  /// First() throws InvalidOperationException when no response element exists, Element(...).Value
  /// throws NullReferenceException for a missing child, and int.Parse or long.Parse throws
  /// FormatException for text that is not a number.
  /// </summary>
  protected override SearchCustomerByIdentityCardRP HandleResonde(string responseString)
  {

   XDocument doc;
   var settings = new XmlReaderSettings();
   // With character checking off, characters that are invalid in XML 1.0 are loaded rather than
   // causing an XmlException.
   settings.CheckCharacters = false;
   using (var stringReader = new StringReader(responseString))
   using (var xmlReader = XmlReader.Create(stringReader, settings))
   {  
    // The whole document is read while the readers are open, and the using blocks then dispose
    // them.
    doc = XDocument.Load(xmlReader);
   }

   // Braces around a namespace URI form the "{uri}local" notation, so ns + "answerCode" converts
   // to a namespace-qualified XName; ns is used only for answerCode.
   string ns = "{" + Settings.TERMINAL_AREA_NS + "}";
   // All customer, balance and personal-info fields are looked up in this second namespace, so an
   // element in any other namespace counts as missing.
   string ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";
   // The response, customerList, balanceData, personalInfo and privacy elements are matched by
   // local name in any namespace and at any depth, while their fields need exact names in ns2.
   // Each customerList becomes one CustomerTerminal; for example, two customerList elements give a
   // list of two. Each customer must have balanceData, personalInfo and privacy, because First()
   // throws when one is absent. A flag is true only for the exact text "true", so "True" or "1"
   // give false. An empty birthdate gives null. Absent dynamic fields or interest areas give empty
   // lists.
   return doc.Descendants()
       .Where(x => x.Name.LocalName == "SearchCustomerByIdentityCardResponse")
       .Select(x =>
        new SearchCustomerByIdentityCardRP
        {
         AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
         CustomerList = x.Descendants().Where(x1 => x1.Name.LocalName == "customerList").Select(x1 =>
            new CustomerTerminal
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
             BalanceData = x1.Descendants().Where(x2 => x2.Name.LocalName == "balanceData").Select(x2 =>
              new CustomerBalanceTerminal
              {
               Category = int.Parse(x2.Element(ns2 + "category").Value),
               Status = short.Parse(x2.Element(ns2 + "status").Value),
               CardType = short.Parse(x2.Element(ns2 + "cardType").Value),

               PointsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "pointsCharged").Value),
               PointsUsed =  Utilities.ConvertDouble(x2.Element(ns2 + "pointsUsed").Value),
               CreditsCharged = Utilities.ConvertDouble(x2.Element(ns2 + "creditsCharged").Value),
               CreditsUsed =  Utilities.ConvertDouble(x2.Element(ns2 + "creditsUsed").Value),
               CreditsGiftCharged =  Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftCharged").Value),
               CreditsGiftUsed =  Utilities.ConvertDouble(x2.Element(ns2 + "creditsGiftUsed").Value),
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

              PersonalInfo = x1.Descendants().Where(x2 => x2.Name.LocalName == "personalInfo").Select(x2 => 
              new CustomerPersonalInfo {
               IdentityCard = x2.Element(ns2 + "identityCard").Value,
               Name = x2.Element(ns2 + "name").Value,
               Surname = x2.Element(ns2 + "surname").Value,
               Gender = x2.Element(ns2 + "gender").Value,
               Birthdate = (!String.IsNullOrEmpty(x2.Element(ns2 + "birthdate").Value) ? (DateTime?)Utilities.ParseDate(x2.Element(ns2 + "birthdate").Value) : null),
               Notes = x2.Element(ns2 + "notes").Value,
               UserName = x2.Element(ns2 + "userName").Value,
               Privacy = x2.Descendants().Where(x3 => x3.Name.LocalName == "privacy").Select(x3 =>
                new PersonalInfoPrivacy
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
               DynamicFieldList = x2.Descendants(ns2 + "customerDynamicFields").Select(x3 => 
                new PersonalInfoDynamicField {
                 Id=long.Parse(x3.Element(ns2 + "id").Value),
                 Value = x3.Element(ns2 + "value").Value,
                }).ToList(),
               InterestArea = x2.Descendants(ns2 + "interestAreas").Select(x3 =>
                new PersonalInfoInterestArea
                {
                 Id = long.Parse(x3.Element(ns2 + "id").Value),
                 Active = x3.Element(ns2 + "active").Value == "true"
                }).ToList()
              }).First()
            }).ToList()
        }).First();
  }
 }
}
