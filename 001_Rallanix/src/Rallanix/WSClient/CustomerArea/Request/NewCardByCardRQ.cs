/*
 * Builds the SOAP request that registers a customer card together with the customer's personal
 * data, and reads back the service's answer code. Body grows one string in stages: the envelope
 * head with node, card and invitor code; the personal fields; an optional privacy block; contact,
 * address, geographic and social fields; one element per dynamic field and per interest area; and
 * finally the closing tags. Caller-supplied text passes through EscapeXml, while numbers and flags
 * are written directly. HandleResonde reads only answerCode from the response element.
 */
using bravovan.CustomerArea;
using Rallanix.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// Customer_PersonalInfo must be set, with non-null DynamicFieldList and InterestArea
    /// collections, because Body dereferences and iterates them without checks. Otherwise Body
    /// throws NullReferenceException.
    /// </summary>
    public class NewCardByCardRQ : CustomerAreaRQ<Response.NewCardByCardRP>
    {
        //[In] Integer (required)
        public long? NodeId { get; set; }


        //[In] Customer (required)
        public string Customer_Card { get; set; }
        /// <summary>
        /// Optional: when null, no invitor_code element is written.
        /// </summary>
        public string Customer_InvitorCode { get; set; }

        // PersonalInfo
        public Model.CustomerPersonalInfo Customer_PersonalInfo { get; set; }


        public NewCardByCardRQ()
        {

        }

        /// <summary>
        /// Returns null for null input, and string concatenation turns that into an empty element
        /// body. Any other value is converted with ToString and escaped, so "O'Neil &lt;x&gt;"
        /// becomes "O&amp;apos;Neil &amp;lt;x&amp;gt;".
        /// </summary>
        private static string EscapeXml(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }

        /// <summary>
        /// The order of the appends is the element order of the request, so a new field belongs
        /// between the matching appends inside personalInfo. Card, name, surname, gender, notes and
        /// mobileContactData are always written, and come out as empty elements when null. The
        /// other optional fields are left out when null.
        /// </summary>
        protected override String Body()
        {
            // NodeId is written through String.Format, which prints the underlying long. Birthdate
            // goes through Common.Utilities.DateFormat instead of EscapeXml.
            var Customer_PersonalInfo_Xml = @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + bravovan.Settings.CUSTOMER_AREA_NS + @"'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:NewCardByCardRequest>
                             <fid:sessionID>" + Session + @"</fid:sessionID>
                             " + (NodeId != null ? String.Format("<fid:nodeId>{0}</fid:nodeId>", NodeId) : "") + @"
                             <fid:customer>
                                <fid:card>" + EscapeXml(Customer_Card) + @"</fid:card>
                                " + (Customer_InvitorCode != null ? "<fid:invitor_code>" + EscapeXml(Customer_InvitorCode) + "</fid:invitor_code>" : "") + @"
                                <fid:personalInfo>
                                   " + (Customer_PersonalInfo.IdentityCard != null ? "<fid:identityCard>" + EscapeXml(Customer_PersonalInfo.IdentityCard) + "</fid:identityCard>" : "") + @"
                                   <fid:name>" + EscapeXml(Customer_PersonalInfo.Name) + @"</fid:name>
                                   <fid:surname>" + EscapeXml(Customer_PersonalInfo.Surname) + @"</fid:surname>
                                   <fid:gender>" + EscapeXml(Customer_PersonalInfo.Gender) + @"</fid:gender>
                                   " + (Customer_PersonalInfo.Birthdate != null ? "<fid:birthdate>" + Common.Utilities.DateFormat(Customer_PersonalInfo.Birthdate.Value) + "</fid:birthdate>" : "") + @"
                                   <fid:notes>" + EscapeXml(Customer_PersonalInfo.Notes) + @"</fid:notes>";

            // The privacy block is written only when Privacy is set. Inside it, each member
            // appears only when it has a value, so a Privacy whose members are all null still
            // yields an empty privacy element.
            if (Customer_PersonalInfo.Privacy != null)
            {
                // Boolean members are written through ToLowerString, and Flags is written as its
                // numeric value. Neither is escaped.
                Customer_PersonalInfo_Xml +=  @"<fid:privacy>
                                      " + (Customer_PersonalInfo.Privacy.Flags != null ? String.Format("<fid:flags>{0}</fid:flags>", Customer_PersonalInfo.Privacy.Flags.Value) : "") + @"
                                      " + (Customer_PersonalInfo.Privacy.UsedForPromotions != null ? "<fid:usedForPromotions>" + Customer_PersonalInfo.Privacy.UsedForPromotions.Value.ToLowerString() + "</fid:usedForPromotions>" : "") + @"
                                      " + (Customer_PersonalInfo.Privacy.UsedForStatistics != null ? "<fid:usedForStatistics>" + Customer_PersonalInfo.Privacy.UsedForStatistics.Value.ToLowerString() + "</fid:usedForStatistics>" : "") + @"
                                      " + (Customer_PersonalInfo.Privacy.UsedByOthers != null ? "<fid:usedByOthers>" + Customer_PersonalInfo.Privacy.UsedByOthers.Value.ToLowerString() + "</fid:usedByOthers>" : "") + @"
                                      " + (Customer_PersonalInfo.Privacy.CanGetCurrentLocation != null ? "<fid:canGetCurrentLocation>" + Customer_PersonalInfo.Privacy.CanGetCurrentLocation.Value.ToLowerString() + "</fid:canGetCurrentLocation>" : "") + @"
                                      " + (Customer_PersonalInfo.Privacy.CanComunicaVerification != null ? "<fid:canComunicaVerification>" + Customer_PersonalInfo.Privacy.CanComunicaVerification.Value.ToLowerString() + "</fid:canComunicaVerification>" : "") + @"
                                   </fid:privacy>";
            }

            // GeoLevel1 to GeoLevel5 are written from their Value without escaping. The string
            // contact, address and social identifiers go through EscapeXml.
            Customer_PersonalInfo_Xml += (Customer_PersonalInfo.MailContactData != null ? "<fid:mailContactData>" + EscapeXml(Customer_PersonalInfo.MailContactData) + "</fid:mailContactData>" : "") + @"
                                   <fid:mobileContactData>" + EscapeXml(Customer_PersonalInfo.MobileContactData) + @"</fid:mobileContactData>
                                   " + (Customer_PersonalInfo.TelephoneContactData != null ? "<fid:telephoneContactData>" + EscapeXml(Customer_PersonalInfo.TelephoneContactData) + "</fid:telephoneContactData>" : "") + @"
                                   " + (Customer_PersonalInfo.FaxContactData != null ? "<fid:faxContactData>" + EscapeXml(Customer_PersonalInfo.FaxContactData) + "</fid:faxContactData>" : "") + @"
                                   " + (Customer_PersonalInfo.Address != null ? "<fid:address>" + EscapeXml(Customer_PersonalInfo.Address) + "</fid:address>" : "") + @"
                                   " + (Customer_PersonalInfo.AddressNumber != null ? "<fid:addressNumber>" + EscapeXml(Customer_PersonalInfo.AddressNumber) + "</fid:addressNumber>" : "") + @"
                                   " + (Customer_PersonalInfo.AddressPrefix != null ? "<fid:addressPrefix>" + EscapeXml(Customer_PersonalInfo.AddressPrefix) + "</fid:addressPrefix>" : "") + @"
                                   " + (Customer_PersonalInfo.Zip != null ? "<fid:zip>" + EscapeXml(Customer_PersonalInfo.Zip) + "</fid:zip>" : "") + @"
                                   " + (Customer_PersonalInfo.Country != null ? String.Format("<fid:country>{0}</fid:country>", EscapeXml(Customer_PersonalInfo.Country)) : "") + @"
                                   " + (Customer_PersonalInfo.GeoLevel1 != null ? String.Format("<fid:geoLevel1>{0}</fid:geoLevel1>", Customer_PersonalInfo.GeoLevel1.Value) : "") + @"
                                   " + (Customer_PersonalInfo.GeoLevel2 != null ? String.Format("<fid:geoLevel2>{0}</fid:geoLevel2>", Customer_PersonalInfo.GeoLevel2.Value) : "") + @"
                                   " + (Customer_PersonalInfo.GeoLevel3 != null ? String.Format("<fid:geoLevel3>{0}</fid:geoLevel3>", Customer_PersonalInfo.GeoLevel3.Value) : "") + @"
                                   " + (Customer_PersonalInfo.GeoLevel4 != null ? String.Format("<fid:geoLevel4>{0}</fid:geoLevel4>", Customer_PersonalInfo.GeoLevel4.Value) : "") + @"
                                   " + (Customer_PersonalInfo.GeoLevel5 != null ? String.Format("<fid:geoLevel5>{0}</fid:geoLevel5>", Customer_PersonalInfo.GeoLevel5.Value) : "") + @"
                                   
                                   " + (Customer_PersonalInfo.FacebookId != null ? "<fid:facebookId>" + EscapeXml(Customer_PersonalInfo.FacebookId) + "</fid:facebookId>" : "") + @"
                                   " + (Customer_PersonalInfo.TwitterId != null ? "<fid:twitterId>" + EscapeXml(Customer_PersonalInfo.TwitterId) + "</fid:twitterId>" : "") + @"
                                   " + (Customer_PersonalInfo.InstagramId != null ? "<fid:instagramId>" + EscapeXml(Customer_PersonalInfo.InstagramId) + "</fid:instagramId>" : "") + @"
                                   " + (Customer_PersonalInfo.YoutubeId != null ? "<fid:youtubeId>" + EscapeXml(Customer_PersonalInfo.YoutubeId) + "</fid:youtubeId>" : "") + @"
                                   ";

            // Each dynamic field becomes its own customerDynamicFields element, and an empty list
            // adds nothing. Only Value is escaped; Id is written as String.Format renders it.
            foreach (var DynamicField in Customer_PersonalInfo.DynamicFieldList)
            {
                Customer_PersonalInfo_Xml += String.Format(@"<fid:customerDynamicFields>
                                      <fid:id>{0}</fid:id>
                                      <fid:value>{1}</fid:value>
                                   </fid:customerDynamicFields>", DynamicField.Id, EscapeXml(DynamicField.Value));
            }

            // Each interest area becomes an interestAreas element holding Id and Active exactly as
            // String.Format renders them. An empty list adds nothing.
            foreach (var interestarea in Customer_PersonalInfo.InterestArea)
            {
                Customer_PersonalInfo_Xml += String.Format(@"<fid:interestAreas>
                                      <fid:id>{0}</fid:id>
                                      <fid:active>{1}</fid:active>
                                   </fid:interestAreas>", interestarea.Id, interestarea.Active);
            }

            // Closes personalInfo and customer. The Notes value already written inside
            // personalInfo is written again here, after customer, whenever it is not null.
            Customer_PersonalInfo_Xml += (Customer_PersonalInfo.AccountNumber != null ? "<fid:accountNumber>" + EscapeXml(Customer_PersonalInfo.AccountNumber) + "</fid:accountNumber>" : "") + @"
                                   " + (Customer_PersonalInfo.FrequentFlyerNumber != null ? "<fid:frequentFlyerNumber>" + EscapeXml(Customer_PersonalInfo.FrequentFlyerNumber) + "</fid:frequentFlyerNumber>" : "") + @"
                                </fid:personalInfo>
                             </fid:customer>
                             " + (Customer_PersonalInfo.Notes != null ? "<fid:notes>" + EscapeXml(Customer_PersonalInfo.Notes) + "</fid:notes>" : "") + @"
                          </fid:NewCardByCardRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";

            return Customer_PersonalInfo_Xml;
        }

        protected override Response.NewCardByCardRP HandleResonde(String responseString)
        {
            XDocument xmlAnswer;
            // Uses the same parse as the other requests: characters outside the XML character
            // range do not make loading fail.
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader s = new StringReader(responseString))
            using (XmlReader r = XmlReader.Create(s, settings))
                xmlAnswer = XDocument.Load(r);

            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // Only answerCode is read. If it is missing, the null-conditional yields null and
            // Int32.Parse throws ArgumentNullException. If no NewCardByCardResponse element exists
            // in any namespace, First throws InvalidOperationException.
            Response.NewCardByCardRP response = xmlAnswer.Descendants()
                                          .Where(x => x.Name.LocalName == "NewCardByCardResponse")
                                          .Select(x => new Response.NewCardByCardRP()
                                          {
                                              AnswerCode = Int32.Parse(x.Element(ns + "answerCode")?.Value),
                                          }).First();

            return response;
        }


    }
}
