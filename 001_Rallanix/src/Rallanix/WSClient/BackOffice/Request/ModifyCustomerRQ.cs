/*
 * Turns a CustomerTerminal into a ModifyCustomerRequest SOAP envelope, and reads back only the
 * answer code from the reply. Body fills a positional template with the session, the fixed
 * customer fields and the optional personal and privacy elements. It then appends one block per
 * dynamic field and per interest area, and finally closes the open tags. The template ends inside
 * personalInfo, so both loops must run before the closing text is added. HandleResonde loads the
 * reply with character checking off and returns the answerCode of the first ModifyCustomerResponse
 * element.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Rallanix.Common;
using Rallanix.Extensions;
using Rallanix.WSClient.BackOffice.Response;
using Rallanix.WSClient.Model;
using bravovan;
using bravovan.BackOffice;
using bravovan.CustomerArea.Response;
using bravovan.Model;
using ModifyCustomerRP = Rallanix.WSClient.BackOffice.Response.ModifyCustomerRP;

namespace Rallanix.WSClient.BackOffice.Request
{
    public class ModifyCustomerRQ : BackOfficeRQ<ModifyCustomerRP>
    {
        /// <summary>
        /// Must be set before Body runs, together with its PersonalInfo, the Privacy object inside
        /// it and both lists. All of them are dereferenced without null checks, so a null one
        /// throws NullReferenceException.
        /// </summary>
        public CustomerTerminal Customer { get; set; }

        #region Constructor

        public ModifyCustomerRQ()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Optional text elements follow two rules. IdentityCard and the four social ids are
        /// dropped when null or empty. Gender, Notes, UserName, the contact data, the address parts
        /// and Zip are dropped only when null, so an empty string there is sent as an empty
        /// element. Nullable numbers, flags and dates are dropped when they have no value.
        /// </summary>
        protected override string Body()
        {
            // string.Format maps placeholder {n} to the nth argument after the template, so the 50
            // arguments must stay in the same order as placeholders 0 to 49. Adding an element
            // means adding a placeholder and an argument at matching positions, and any literal
            // brace in the template would have to be doubled. The customer block is always
            // written. Only Card, FidelyCode and MlmCustomerCard there are escaped, and a null
            // argument formats as empty text.
            var xml_string = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}' xmlns:fid1='{1}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:ModifyCustomerRequest>
                                 <fid:sessionID>{2}</fid:sessionID>
                                 <fid:customer>
                                    <fid1:id>{3}</fid1:id>
                                    <fid1:campaignId>{4}</fid1:campaignId>
                                    <fid1:card>{5}</fid1:card>
                                    <fid1:status>{6}</fid1:status>
                                    <fid1:fidelyCode>{7}</fid1:fidelyCode>
                                    <fid1:parentCustomerId>{8}</fid1:parentCustomerId>
                                    <fid1:mlmCustomerId>{9}</fid1:mlmCustomerId>
                                    <fid1:mlmCustomerCard>{10}</fid1:mlmCustomerCard>
                                    <fid1:zoneId>{11}</fid1:zoneId>
                                    <fid1:zoneForeignId>{12}</fid1:zoneForeignId>
                                    <fid1:customer_area_status>{13}</fid1:customer_area_status>
                                    <fid1:personalInfo>
                                       {14}
                                       {15}
                                       <fid1:name>{16}</fid1:name>
                                       <fid1:surname>{17}</fid1:surname>
                                       {18}
                                       {19}
                                       {20}
                                       {21}
                                       <fid1:privacy>
                                          {22}
                                          {23}
                                          {24}
                                          {25}
                                          {26}
                                          {27}

                                          {28}
                                          {29}
                                          {30}
                                          {31}
                                       </fid1:privacy>
                                       {32}
                                       {33}
                                       {34}
                                       {35}
                                       {36}
                                       {37}
                                       {38}
                                       {39}
                                       {40}
                                       

                                       {41}
                                       {42}
                                       {43}
                                       {44}
                                       {45}

                                       {46}
                                       {47}
                                       {48}
                                       {49}", 
                Settings.BACK_OFFICE_NS, 
                Settings.BACK_OFFICE_NS2, 
                SessionID,
                Customer.Id,
                Customer.CampaignId,
                EscapeXml(Customer.Card),
                Customer.Status,
                EscapeXml(Customer.FidelyCode),
                Customer.ParentCustomerId,
                Customer.MlmCustomerId,
                EscapeXml(Customer.MlmCustomerCard),
                Customer.ZoneId,
                Customer.ZoneForeignId,
                Customer.Customer_area_status,
                Customer.PersonalInfo.ForeignId.HasValue ? $"<fid1:foreignId>{Customer.PersonalInfo.ForeignId.Value}</fid1:foreignId>" : "",
                !string.IsNullOrEmpty(Customer.PersonalInfo.IdentityCard) ? $"<fid1:identityCard>{EscapeXml(Customer.PersonalInfo.IdentityCard)}</fid1:identityCard>" : "",
                EscapeXml(Customer.PersonalInfo.Name),
                EscapeXml(Customer.PersonalInfo.Surname),
                Customer.PersonalInfo.Gender != null ? $"<fid1:gender>{EscapeXml(Customer.PersonalInfo.Gender)}</fid1:gender>" : "",
                Customer.PersonalInfo.Birthdate.HasValue ? $"<fid1:birthdate>{Utilities.DateFormat(Customer.PersonalInfo.Birthdate.Value)}</fid1:birthdate>" : "",
                Customer.PersonalInfo.Notes != null ? $"<fid1:notes>{EscapeXml(Customer.PersonalInfo.Notes)}</fid1:notes>" : "",
                Customer.PersonalInfo.UserName != null ? $"<fid1:userName>{EscapeXml(Customer.PersonalInfo.UserName)}</fid1:userName>" : "",
                Customer.PersonalInfo.Privacy.Flags.HasValue ? $"<fid1:flags>{Customer.PersonalInfo.Privacy.Flags.Value}</fid1:flags>" : "",
                Customer.PersonalInfo.Privacy.UsedForPromotions.HasValue ? $"<fid1:usedForPromotions>{Customer.PersonalInfo.Privacy.UsedForPromotions.Value.ToLowerString()}</fid1:usedForPromotions>" : "",
                Customer.PersonalInfo.Privacy.UsedForStatistics.HasValue ? $"<fid1:usedForStatistics>{Customer.PersonalInfo.Privacy.UsedForStatistics.Value.ToLowerString()}</fid1:usedForStatistics>" : "",
                Customer.PersonalInfo.Privacy.UsedByOthers.HasValue ? $"<fid1:usedByOthers>{Customer.PersonalInfo.Privacy.UsedByOthers.Value.ToLowerString()}</fid1:usedByOthers>" : "",
                Customer.PersonalInfo.Privacy.CanGetCurrentLocation.HasValue ? $"<fid1:canGetCurrentLocation>{Customer.PersonalInfo.Privacy.CanGetCurrentLocation.Value.ToLowerString()}</fid1:canGetCurrentLocation>" : "",
                Customer.PersonalInfo.Privacy.CanComunicaVerification.HasValue ? $"<fid1:canComunicaVerification>{Customer.PersonalInfo.Privacy.CanComunicaVerification.Value.ToLowerString()}</fid1:canComunicaVerification>" : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedProm.HasValue ? $"<fid1:expDateUsedProm>{Utilities.DateFormat(Customer.PersonalInfo.Privacy.ExpDateUsedProm.Value)}</fid1:expDateUsedProm>" : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedStatis.HasValue ? $"<fid1:expDateUsedStatis>{Utilities.DateFormat(Customer.PersonalInfo.Privacy.ExpDateUsedStatis.Value)}</fid1:expDateUsedStatis>" : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedOthers.HasValue ? $"<fid1:expDateUsedOthers>{Utilities.DateFormat(Customer.PersonalInfo.Privacy.ExpDateUsedOthers.Value)}</fid1:expDateUsedOthers>" : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedGen.HasValue ? $"<fid1:expDateUsedGen>{Utilities.DateFormat(Customer.PersonalInfo.Privacy.ExpDateUsedGen.Value)}</fid1:expDateUsedGen>" : "",
                Customer.PersonalInfo.MailContactData != null ? $"<fid1:mailContactData>{EscapeXml(Customer.PersonalInfo.MailContactData)}</fid1:mailContactData>" : "",
                Customer.PersonalInfo.MobileContactData != null ? $"<fid1:mobileContactData>{EscapeXml(Customer.PersonalInfo.MobileContactData)}</fid1:mobileContactData>" : "",
                Customer.PersonalInfo.TelephoneContactData != null ? $"<fid1:telephoneContactData>{EscapeXml(Customer.PersonalInfo.TelephoneContactData)}</fid1:telephoneContactData>" : "",
                Customer.PersonalInfo.FaxContactData != null ? $"<fid1:faxContactData>{EscapeXml(Customer.PersonalInfo.FaxContactData)}</fid1:faxContactData>" : "",
                Customer.PersonalInfo.Address != null ? $"<fid1:address>{EscapeXml(Customer.PersonalInfo.Address)}</fid1:address>" : "",
                Customer.PersonalInfo.AddressNumber != null ? $"<fid1:addressNumber>{EscapeXml(Customer.PersonalInfo.AddressNumber)}</fid1:addressNumber>" : "",
                Customer.PersonalInfo.AddressPrefix != null ? $"<fid1:addressPrefix>{EscapeXml(Customer.PersonalInfo.AddressPrefix)}</fid1:addressPrefix>" : "",
                Customer.PersonalInfo.Zip != null ? $"<fid1:zip>{EscapeXml(Customer.PersonalInfo.Zip)}</fid1:zip>" : "",
                Customer.PersonalInfo.Country.HasValue ? $"<fid1:country>{Customer.PersonalInfo.Country.Value}</fid1:country>" : "",
                Customer.PersonalInfo.GeoLevel1.HasValue ? $"<fid1:geoLevel1>{Customer.PersonalInfo.GeoLevel1.Value}</fid1:geoLevel1>" : "",
                Customer.PersonalInfo.GeoLevel2.HasValue ? $"<fid1:geoLevel2>{Customer.PersonalInfo.GeoLevel2.Value}</fid1:geoLevel2>" : "",
                Customer.PersonalInfo.GeoLevel3.HasValue ? $"<fid1:geoLevel3>{Customer.PersonalInfo.GeoLevel3.Value}</fid1:geoLevel3>" : "",
                Customer.PersonalInfo.GeoLevel4.HasValue ? $"<fid1:geoLevel4>{Customer.PersonalInfo.GeoLevel4.Value}</fid1:geoLevel4>" : "",
                Customer.PersonalInfo.GeoLevel5.HasValue ? $"<fid1:geoLevel5>{Customer.PersonalInfo.GeoLevel5.Value}</fid1:geoLevel5>" : "",
                Customer.PersonalInfo.FacebookId != null && Customer.PersonalInfo.FacebookId != "" ? $"<fid1:facebookId>{EscapeXml(Customer.PersonalInfo.FacebookId)}</fid1:facebookId>" : "",
                Customer.PersonalInfo.TwitterId != null && Customer.PersonalInfo.TwitterId != "" ? $"<fid1:twitterId>{EscapeXml(Customer.PersonalInfo.TwitterId)}</fid1:twitterId>" : "",
                Customer.PersonalInfo.InstagramId != null && Customer.PersonalInfo.InstagramId != "" ? $"<fid1:instagramId>{EscapeXml(Customer.PersonalInfo.InstagramId)}</fid1:instagramId>" : "",
                Customer.PersonalInfo.YoutubeId != null && Customer.PersonalInfo.YoutubeId != "" ? $"<fid1:youtubeId>{EscapeXml(Customer.PersonalInfo.YoutubeId)}</fid1:youtubeId>" : ""
                );

            // Each dynamic field becomes its own customerDynamicFields element, carrying the id
            // and the escaped value. A null value gives an empty value element rather than
            // dropping the field, and an empty list adds nothing.
            foreach (var dynamicField in Customer.PersonalInfo.DynamicFieldList)
            {
                xml_string += $@"<fid1:customerDynamicFields>
                                            <fid1:id>{dynamicField.Id}</fid1:id>
                                            <fid1:value>{(dynamicField.Value != null ? EscapeXml(dynamicField.Value) : "")}</fid1:value>
                                        </fid1:customerDynamicFields>";
            }

            // Each interest area becomes an interestAreas element. Id and Active are written with
            // their plain ToString text and are not escaped.
            foreach (var interest in Customer.PersonalInfo.InterestArea)
            {
                xml_string += $@"<fid1:interestAreas>
                                            <fid1:id>{interest.Id}</fid1:id>
                                            <fid1:active>{interest.Active}</fid1:active>
                                       </fid1:interestAreas>";
            }

            // Closes personalInfo, customer, the request, the body and the envelope, matching the
            // tags the template left open. This must stay after both loops, or the repeated blocks
            // would land outside personalInfo.
            xml_string += @"</fid1:personalInfo>
                                 </fid:customer>
                              </fid:ModifyCustomerRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";

            return xml_string;
        }

        /// <summary>
        /// Gives the same escaping the template's text fields use: "O'Neil &amp; Co" becomes
        /// "O&amp;apos;Neil &amp;amp; Co". A null input returns null.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }

        protected override ModifyCustomerRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;
            var settings = new XmlReaderSettings();
            // With character checking off, a reply that holds characters XML forbids still loads
            // instead of throwing XmlException.
            settings.CheckCharacters = false;
            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }

            // Only the first namespace is needed, because answerCode is the one value read; no
            // customer data comes back in the result.
            var ns = "{" + Settings.BACK_OFFICE_NS + "}";
            // The response element is matched by local name whatever its namespace, and First
            // throws InvalidOperationException if the reply has none.
            var resp =
                (from x in xmlDoc.Descendants()
                    where x.Name.LocalName == "ModifyCustomerResponse"
                    select new ModifyCustomerRP
                    {
                        // A missing answerCode makes .Value throw NullReferenceException, and
                        // non-integer text makes int.Parse throw FormatException.
                        AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                    }).First();

            return resp;
        }

        #endregion
    }
}
