/*
 * Sends an edited customer profile to the customer-area SOAP service and reads back the customer
 * record that the reply carries. Body builds the envelope by string interpolation from Session and
 * Customer, escaping free-text values and leaving out most optional elements when they are null.
 * HandleResonde loads the reply with character checking off and finds the ModifyCustomerResponse
 * element by local name. It then maps that element's answer code and its customer child, including
 * the privacy flags and dynamic fields, into a ModifyCustomerRP.
 */
using Rallanix;
using Rallanix.Common;
using Rallanix.Extensions;
using Rallanix.WSClient.Model.Enum;
using bravovan.CustomerArea.Response;
using bravovan.Model;
using System.Xml.Linq;
using System.Linq;

using System;
using System.Xml;
using System.IO;
using System.Security;

namespace bravovan.CustomerArea.Request
{
    public class ModifyCustomerRQ : CustomerAreaRQ<ModifyCustomerRP>
    {
        /// <summary>
        /// Must be set before Body runs. Body dereferences Customer, Customer.Privacy and
        /// Customer.DynamicFields, so a null in any of them throws NullReferenceException.
        /// </summary>
        public Customer Customer { get; set; }

        public ModifyCustomerRQ() { }

        protected override string Body()
        {
            // Elements fall into three groups. Some are written only when non-null: identity card,
            // name, surname, birthdate, notes, fax and GeoLevel1–5. Some are always written:
            // gender, privacy, mobile, contact name, telephone, address parts, zip, coordinates
            // and country. Mail is skipped when null or empty. Birthdate is cast to DateTime only
            // inside its non-null branch, and zip is an empty element when Zip is null. Session,
            // coordinates and country are interpolated without escaping. The privacy booleans go
            // through ToLowerString, and HandleResonde treats only the exact text "true" as set.
            string body = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                        <soapenv:Header/> 
                        <soapenv:Body>  
                            <fid:ModifyCustomerRequest>   
                                <fid:session>{Session}</fid:session>    
                                <fid:customer>     
                                    {(Customer.IdentityCard != null ? $"<fid:identityCard>{SecurityElement.Escape(Customer.IdentityCard)}</fid:identityCard>" : "")}
                                    {(Customer.Name != null ? $"<fid:name>{SecurityElement.Escape(Customer.Name)}</fid:name>" : "")}
                                    {(Customer.Surname != null ? $"<fid:surname>{SecurityElement.Escape(Customer.Surname)}</fid:surname>" : "")}
                                    <fid:gender>{SecurityElement.Escape(Customer.Gender)}</fid:gender>
                                    {(Customer.Birthdate != null ? $"<fid:birthdate>{Utilities.DateFormat((DateTime)Customer.Birthdate)}</fid:birthdate>" : "")}
                                    {(Customer.Notes != null ? $"<fid:notes>{SecurityElement.Escape(Customer.Notes)}</fid:notes>" : "")}
                                    <fid:privacy>            
                                        <fid:usedForPromotions>{Customer.Privacy.UsedForPromotions.ToLowerString()}</fid:usedForPromotions>             
                                        <fid:usedForStatistics>{Customer.Privacy.UsedForStatistics.ToLowerString()}</fid:usedForStatistics>              
                                        <fid:usedByOthers>{Customer.Privacy.UsedByOthers.ToLowerString()}</fid:usedByOthers>               
                                    </fid:privacy>
                                    {(!String.IsNullOrEmpty(Customer.MailContactData) ?
                                    $"<fid:mailContactData>{SecurityElement.Escape(Customer.MailContactData)}</fid:mailContactData>" : "")}
                                    <fid:mobileContactData>{SecurityElement.Escape(Customer.MobileContactData)}</fid:mobileContactData>                  
                                    <fid:contactNameContactData>{SecurityElement.Escape(Customer.ContactNameContactData)}</fid:contactNameContactData>                   
                                    <fid:telephoneContactData>{SecurityElement.Escape(Customer.TelephoneContactData)}</fid:telephoneContactData>                    
                                    {(Customer.FaxContactData != null ? $"<fid:faxContactData>{SecurityElement.Escape(Customer.FaxContactData)}</fid:faxContactData>" : "")}
                                    <fid:address>{SecurityElement.Escape(Customer.Address)}</fid:address>                      
                                    <fid:addressNumber>{SecurityElement.Escape(Customer.AddressNumber)}</fid:addressNumber>                       
                                    <fid:addressPrefix>{SecurityElement.Escape(Customer.AddressPrefix)}</fid:addressPrefix>                        
                                    <fid:zip>{(Customer.Zip != null ? SecurityElement.Escape(Customer.Zip) : "")}</fid:zip>
                                    <fid:geo_lat>{Customer.GeoLat}</fid:geo_lat>                          
                                    <fid:geo_long>{Customer.GeoLong}</fid:geo_long>
                                    <fid:country>{Customer.Country}</fid:country>

                                    {(Customer.GeoLevel1 != null ? $"<fid:geoLevel1>{Customer.GeoLevel1.Value}</fid:geoLevel1>" : "")}
                                   {(Customer.GeoLevel2 != null ? $"<fid:geoLevel2>{Customer.GeoLevel2.Value}</fid:geoLevel2>" : "")}
                                   {(Customer.GeoLevel3 != null ? $"<fid:geoLevel3>{Customer.GeoLevel3.Value}</fid:geoLevel3>" : "")}
                                   {(Customer.GeoLevel4 != null ? $"<fid:geoLevel4>{Customer.GeoLevel4.Value}</fid:geoLevel4>" : "")}
                                   {(Customer.GeoLevel5 != null ? $"<fid:geoLevel5>{Customer.GeoLevel5.Value}</fid:geoLevel5>" : "")}";

            // The customer element is still open at this point. Each dynamic field adds one
            // customerDynamicFields element after the geo levels, with its Id unescaped and its
            // Value escaped. An empty list adds nothing.
            foreach (var item in Customer.DynamicFields) {
                body += $@"<fid:customerDynamicFields>
                                        <fid:id>{item.Id}</fid:id>                                     
                                        <fid:value>{SecurityElement.Escape(item.Value)}</fid:value>
                                    </fid:customerDynamicFields>";
            }

            // Appends the four social IDs, each only when non-null and escaped. It then writes
            // every closing tag left open by the opening string: customer, the request, Body and
            // Envelope.
            body += (Customer.FacebookId != null ? $"<fid:facebookId>{SecurityElement.Escape(Customer.FacebookId)}</fid:facebookId>" : "") + @"
                                    " + (Customer.TwitterId != null ? $"<fid:twitterId>{SecurityElement.Escape(Customer.TwitterId)}</fid:twitterId>" : "") + @"
                                    " + (Customer.InstagramId != null ? $"<fid:instagramId>{SecurityElement.Escape(Customer.InstagramId)}</fid:instagramId>" : "") + @"            
                                    " + (Customer.YoutubeId != null ? $"<fid:youtubeId>{SecurityElement.Escape(Customer.YoutubeId)}</fid:youtubeId>" : "") + @"
                                </fid:customer>
                            </fid:ModifyCustomerRequest>
                        </soapenv:Body>
                    </soapenv:Envelope> ";
            // The result is a single string that keeps the whitespace of the verbatim literals
            // between elements.
            return body;
        }

        /// <summary>
        /// Loads the reply into an XDocument and projects it with LINQ. The query is deferred and
        /// runs only when the outer First() is called.
        /// </summary>
        protected override ModifyCustomerRP HandleResonde(string responseString)
        {
            // CheckCharacters = false stops the reader from rejecting characters that are not
            // legal in XML, so such replies still load.
            var readerSettings = new XmlReaderSettings { CheckCharacters = false };

            XDocument xDocument;

            // Both readers are disposed once loading ends. The XDocument keeps the parsed tree, so
            // the query below needs no open reader.
            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
                {
                    xDocument = XDocument.Load(xmlReader);
                }
            }

            // The triple braces in the interpolated string yield literal braces, so ns is "{" +
            // namespace + "}". Appending a local name such as "answerCode" forms the expanded-name
            // syntax that XName accepts.
            var ns = $"{{{Settings.CUSTOMER_AREA_NS}}}";

            // The response element is matched by local name in any namespace and at any depth, but
            // its fields are looked up with the namespace. The outer First() throws
            // InvalidOperationException when no ModifyCustomerResponse exists, and only the first
            // one is used when there are several.
            ModifyCustomerRP resp = (from x in xDocument.Descendants()
                                 where x.Name.LocalName == "ModifyCustomerResponse"
                                 select new ModifyCustomerRP
                                 {
                                     // A missing answerCode makes ?. yield null, and
                                     // int.Parse(null) throws ArgumentNullException. Status,
                                     // totalExchangedPrizes and cardType below fail the same way.
                                     // Plain string fields are simply null when their element is
                                     // absent.
                                     AnswerCode = int.Parse(x.Element(ns+"answerCode")?.Value),
                                     Customer = (from x1 in x.Elements()
                                              where x1.Name.LocalName == "customer"
                                              select new Customer {
                                                 // The customer is taken only from direct children
                                                 // named customer, and its First() throws
                                                 // InvalidOperationException when there is none.
                                                 // Privacy and dynamic fields below are searched
                                                 // among all descendants instead.
                                                 Id = Utilities.SaveInt64(x1.Element(ns + "id")?.Value),
                                                 Card = x1.Element(ns + "card")?.Value,
                                                 Status = short.Parse(x1.Element(ns + "status")?.Value),
                                                 FidelyCode = x1.Element(ns + "fidelyCode")?.Value,
                                                 TotalExchangedPrizes = int.Parse(x1.Element(ns + "totalExchangedPrizes")?.Value),
                                                 IdentityCard = x1.Element(ns + "identityCard")?.Value,
                                                 Category = x1.Element(ns + "category")?.Value,
                                                 Name = x1.Element(ns + "name")?.Value,
                                                 Surname = x1.Element(ns + "surname")?.Value,
                                                 Gender = x1.Element(ns + "gender")?.Value,
                                                 Birthdate = Utilities.ParseDate(x1.Element(ns + "birthdate")?.Value),
                                                 Notes = x1.Element(ns + "notes")?.Value,
                                                 UserName = x1.Element(ns + "userName")?.Value,
                                                 Privacy = (from x2 in x1.Descendants()
                                                          where x2.Name.LocalName == "privacy"
                                                          select new Rallanix.WSClient.Model.CustomerLoginPrivacy
                                                          {
                                                              // Each flag is true only when the element text is
                                                              // exactly "true"; a missing element, "True" or "1"
                                                              // all give false. UsedByGral is read here although
                                                              // Body never sends it. First() throws when the
                                                              // customer has no privacy element.
                                                              UsedByGral = x2.Element(ns + "usedByGral")?.Value == "true",
                                                              UsedByOthers = x2.Element(ns + "usedByOthers")?.Value == "true",
                                                              UsedForPromotions = x2.Element(ns + "usedForPromotions")?.Value == "true",
                                                              UsedForStatistics = x2.Element(ns + "usedForStatistics")?.Value == "true"
                                                          }).First(),
                                                 CardType = int.Parse(x1.Element(ns + "cardType")?.Value),
                                                 LanguageId = Utilities.SaveInt64(x1.Element(ns + "languageId")?.Value),
                                                 PointsCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsCharged")?.Value),
                                                 PointsChargedCount = Utilities.ConvertDouble(x1.Element(ns + "pointsChargedCount")?.Value),
                                                 PointsUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsUsed")?.Value),
                                                 PointsUsedCount = Utilities.ConvertDouble(x1.Element(ns + "pointsUsedCount")?.Value),
                                                 PointsStatusCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsStatusCharged")?.Value),
                                                 PointsMLMCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsMLMCharged")?.Value),
                                                 PointsStatusUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsStatusUsed")?.Value),
                                                 PointsMLMUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsMLMUsed")?.Value),
                                                 CreditsCharged = Utilities.ConvertDouble(x1.Element(ns + "creditsCharged")?.Value),
                                                 CreditsUsed = Utilities.ConvertDouble(x1.Element(ns + "creditsUsed")?.Value),
                                                 CreditsGiftCharged = Utilities.ConvertDouble(x1.Element(ns + "creditsGiftCharged")?.Value),
                                                 MailContactData = x1.Element(ns + "mailContactData")?.Value,
                                                 MobileContactData = x1.Element(ns + "mobileContactData")?.Value,
                                                 TelephoneContactData = x1.Element(ns + "telephoneContactData")?.Value,
                                                 FaxContactData = x1.Element(ns + "faxContactData")?.Value,
                                                 Address = x1.Element(ns + "address")?.Value,
                                                 AddressNumber = x1.Element(ns + "addressNumber")?.Value,
                                                 AddressPrefix = x1.Element(ns + "addressPrefix")?.Value,
                                                 Zip = x1.Element(ns + "zip")?.Value,
                                                 GeoLat = Utilities.ConvertDouble(x1.Element(ns + "geo_lat")?.Value),
                                                 GeoLong = Utilities.ConvertDouble(x1.Element(ns + "geo_long")?.Value),
                                                 Country = Utilities.SaveInt64(x1.Element(ns + "country")?.Value),
                                                 GeoLevel1 = Utilities.SaveInt64(x1.Element(ns + "geoLevel1")?.Value),
                                                 GeoLevel2 = Utilities.SaveInt64(x1.Element(ns + "geoLevel2")?.Value),
                                                 GeoLevel3 = Utilities.SaveInt64(x1.Element(ns + "geoLevel3")?.Value),
                                                 GeoLevel4 = Utilities.SaveInt64(x1.Element(ns + "geoLevel4")?.Value),
                                                 GeoLevel5 = Utilities.SaveInt64(x1.Element(ns + "geoLevel5")?.Value),
                                                 Balance_points = Utilities.ConvertDouble(x1.Element(ns + "balance_points")?.Value),
                                                 Balance_credits = Utilities.ConvertDouble(x1.Element(ns + "balance_credits")?.Value),
                                                 Balance_status_points = Utilities.ConvertDouble(x1.Element(ns + "balance_status_points")?.Value),
                                                 PointsToExpire = Utilities.ConvertDouble(x1.Element(ns + "pointsToExpire")?.Value),
                                                 ExpiredPoints = Utilities.ConvertDouble(x1.Element(ns + "expiredPoints")?.Value),
                                                 TotalManualDischargedPoints = Utilities.ConvertDouble(x1.Element(ns + "totalManualDischargedPoints")?.Value),
                                                 TotalDischargedPointsInSale = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInSale")?.Value),
                                                 TotalDischargedPointsInExchanged = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInExchanged")?.Value),
                                                 TotalDischargedPointsInTransfer = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInTransfer")?.Value),
                                                 DynamicFields = (from x2 in x1.Descendants()
                                                                              where x2.Name.LocalName == "customerDynamicFields"
                                                                              select new Rallanix.WSClient.Model.PersonalInfoDynamicField
                                                                              {
                                                                                  // Each customerDynamicFields descendant becomes one
                                                                                  // entry, in document order. ToList runs this inner
                                                                                  // query while the customer is built, and a reply
                                                                                  // with no such elements gives an empty list.
                                                                                  Id = Utilities.SaveInt64(x2.Element(ns+"id")?.Value),
                                                                                  Value = x2.Element(ns+"value")?.Value
                                                                              }).ToList(),
                                              }).First()
                                 }).First();
            // Only the first customer inside the first ModifyCustomerResponse reaches the caller.
            return resp;
        }
    }
}
