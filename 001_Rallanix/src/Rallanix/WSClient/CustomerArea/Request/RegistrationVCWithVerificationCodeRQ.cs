/*
 * Turns a customer registration with a verification code into a SOAP envelope string, and reads
 * the service's reply back into a response object. Body fills one large format template with the
 * session, the code and the customer's fixed and optional fields. It then appends one element per
 * dynamic field and per interest area, and finally closes personalInfo and adds the invite data,
 * so these three steps must stay in that order. Settings.CUSTOMER_AREA_NS is used both to declare
 * the fid prefix and to find answerCode in the reply. HandleResonde extracts only the answer code.
 */
using bravovan;
using bravovan.CustomerArea;
using Rallanix.Common;
using Rallanix.Extensions;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class RegistrationVCWithVerificationCodeRQ : CustomerAreaRQ<RegistrationVCWithVerificationCodeRP>
    {
        public RegistrationVCWithVerificationCodeRQ() : base() { }

        /// <summary>
        /// Escaped through XmlText; a null code still produces the verificationCode element, just
        /// with empty content.
        /// </summary>
        public String VerificationCode { get; set; }
        /// <summary>
        /// A null password leaves the password element out entirely, while an empty string still
        /// sends an empty password element.
        /// </summary>
        public String Password { get; set; }
        /// <summary>
        /// Body dereferences Customer, PersonalInfo, Privacy, DynamicFieldList and InterestArea
        /// without checks, so all of them must be set before the request is built, or a
        /// NullReferenceException follows.
        /// </summary>
        public CustomerRegistrationVC Customer { get; set; }
        /// <summary>
        /// Written after personalInfo is closed, inside customer, and only when it has a value.
        /// </summary>
        public long? InviteCustomerId { get; set; }
        /// <summary>
        /// Escaped and sent as invitor_code, after inviteCustomerId; null leaves the element out.
        /// </summary>
        public string InvitorCode { get; set; }

        /// <summary>
        /// Returns the complete envelope as one string; the template alone leaves personalInfo,
        /// customer, the request and the envelope open, and the code after it closes them.
        /// </summary>
        protected override string Body()
        {
            // Indices 0 to 42 map to the 43 arguments in order, so adding a field means inserting
            // a placeholder and its argument at the same position. Any literal brace in the
            // template would have to be doubled. Optional values yield "" when null, which leaves
            // only whitespace where their element would be. Name and surname are always sent,
            // escaped, and are empty when null. CampaignId and CategoryId are written raw without
            // escaping. mailContactData alone is also dropped when it is blank after Trim, so "  "
            // sends no element while the other fields send even an empty string.
            string body = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
               <soapenv:Header/>
               <soapenv:Body>
                  <fid:RegistrationVCWithVerificationCodeRequest>
                     <fid:session>{1}</fid:session>
                     <fid:verificationCode>{2}</fid:verificationCode>
                     {3}
                     <fid:customer>
                        <fid:campaignId>{4}</fid:campaignId>
                        <fid:categoryId>{5}</fid:categoryId>
                        {6}                        
                        <fid:personalInfo>
                                       {7}
                                       {8}
                                       <fid:name>{9}</fid:name>
                                       <fid:surname>{10}</fid:surname>
                                       {11}
                                       {12}
                                       {13}
                                       {14}
                                       <fid:privacy>
                                          {15}
                                          {16}
                                          {17}
                                          {18}
                                          {19}
                                          {20}
                                          {21}
                                          {22}
                                          {23}
                                          {24}
                                       </fid:privacy>
                                       {25}
                                       {26}
                                       {27}
                                       {28}
                                       {29}
                                       {30}
                                       {31}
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
                                       {42}",
                Settings.CUSTOMER_AREA_NS,
                Session,
                XmlText(VerificationCode),
                Password != null ? @"<fid:password>" + XmlText(Password) + "</fid:password>" : "",
                Customer.CampaignId,
                Customer.CategoryId,
                Customer.RegistrationShopId != null ? string.Format("<fid:registrationShopId>{0}</fid:registrationShopId>", Customer.RegistrationShopId.Value) : "",
                Customer.PersonalInfo.ForeignId != null ? string.Format("<fid:foreignId>{0}</fid:foreignId>", Customer.PersonalInfo.ForeignId.Value) : "",
                Customer.PersonalInfo.IdentityCard != null ? @"<fid:identityCard>" + XmlText(Customer.PersonalInfo.IdentityCard) + "</fid:identityCard>" : "",
                XmlText(Customer.PersonalInfo.Name),
                XmlText(Customer.PersonalInfo.Surname),
                Customer.PersonalInfo.Gender != null ? @"<fid:gender>" + XmlText(Customer.PersonalInfo.Gender) + "</fid:gender>" : "",
                Customer.PersonalInfo.Birthdate != null ? @"<fid:birthdate>" + Utilities.DateFormat(Customer.PersonalInfo.Birthdate.Value) + "</fid:birthdate>" : "",
                Customer.PersonalInfo.Notes != null ? @"<fid:notes>" + XmlText(Customer.PersonalInfo.Notes) + "</fid:notes>" : "",
                Customer.PersonalInfo.UserName != null ? @"<fid:userName>" + XmlText(Customer.PersonalInfo.UserName) + "</fid:userName>" : "",
                Customer.PersonalInfo.Privacy.Flags != null ? string.Format("<fid:flags>{0}</fid:flags>", Customer.PersonalInfo.Privacy.Flags.Value) : "",
                Customer.PersonalInfo.Privacy.UsedForPromotions != null ? @"<fid:usedForPromotions>" + Customer.PersonalInfo.Privacy.UsedForPromotions.Value.ToLowerString() + "</fid:usedForPromotions>" : "",
                Customer.PersonalInfo.Privacy.UsedForStatistics != null ? @"<fid:usedForStatistics>" + Customer.PersonalInfo.Privacy.UsedForStatistics.Value.ToLowerString() + "</fid:usedForStatistics>" : "",
                Customer.PersonalInfo.Privacy.UsedByOthers != null ? @"<fid:usedByOthers>" + Customer.PersonalInfo.Privacy.UsedByOthers.Value.ToLowerString() + "</fid:usedByOthers>" : "",
                Customer.PersonalInfo.Privacy.CanGetCurrentLocation != null ? @"<fid:canGetCurrentLocation>" + Customer.PersonalInfo.Privacy.CanGetCurrentLocation.Value.ToLowerString() + "</fid:canGetCurrentLocation>" : "",
                Customer.PersonalInfo.Privacy.CanComunicaVerification != null ? @"<fid:canComunicaVerification>" + Customer.PersonalInfo.Privacy.CanComunicaVerification.Value.ToLowerString() + "</fid:canComunicaVerification>" : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedProm != null ? string.Format("<fid:expDateUsedProm>{0}</fid:expDateUsedProm>", Customer.PersonalInfo.Privacy.ExpDateUsedProm) : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedStatis != null ? string.Format("<fid:expDateUsedStatis>{0}</fid:expDateUsedStatis>", Customer.PersonalInfo.Privacy.ExpDateUsedStatis) : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedOthers != null ? string.Format("<fid:expDateUsedOthers>{0}</fid:expDateUsedOthers>", Customer.PersonalInfo.Privacy.ExpDateUsedOthers) : "",
                Customer.PersonalInfo.Privacy.ExpDateUsedGen != null ? string.Format("<fid:expDateUsedGen>{0}</fid:expDateUsedGen>", Customer.PersonalInfo.Privacy.ExpDateUsedGen) : "",
                Customer.PersonalInfo.MailContactData != null && Customer.PersonalInfo.MailContactData.Trim() != "" ? @"<fid:mailContactData>" + XmlText(Customer.PersonalInfo.MailContactData) + "</fid:mailContactData>" : "",
                Customer.PersonalInfo.MobileContactData != null ? @"<fid:mobileContactData>" + XmlText(Customer.PersonalInfo.MobileContactData) + "</fid:mobileContactData>" : "",
                Customer.PersonalInfo.TelephoneContactData != null ? @"<fid:telephoneContactData>" + XmlText(Customer.PersonalInfo.TelephoneContactData) + "</fid:telephoneContactData>" : "",
                Customer.PersonalInfo.FaxContactData != null ? @"<fid:faxContactData>" + XmlText(Customer.PersonalInfo.FaxContactData) + "</fid:faxContactData>" : "",
                Customer.PersonalInfo.Address != null ? @"<fid:address>" + XmlText(Customer.PersonalInfo.Address) + "</fid:address>" : "",
                Customer.PersonalInfo.AddressNumber != null ? @"<fid:addressNumber>" + XmlText(Customer.PersonalInfo.AddressNumber) + "</fid:addressNumber>" : "",
                Customer.PersonalInfo.AddressPrefix != null ? @"<fid:addressPrefix>" + XmlText(Customer.PersonalInfo.AddressPrefix) + "</fid:addressPrefix>" : "",
                Customer.PersonalInfo.Zip != null ? @"<fid:zip>" + XmlText(Customer.PersonalInfo.Zip) + "</fid:zip>" : "",
                Customer.PersonalInfo.Country != null ? string.Format("<fid:country>{0}</fid:country>", XmlText(Customer.PersonalInfo.Country)) : "",
                Customer.PersonalInfo.GeoLevel1 != null ? string.Format("<fid:geoLevel1>{0}</fid:geoLevel1>", Customer.PersonalInfo.GeoLevel1.Value) : "",
                Customer.PersonalInfo.GeoLevel2 != null ? string.Format("<fid:geoLevel2>{0}</fid:geoLevel2>", Customer.PersonalInfo.GeoLevel2.Value) : "",
                Customer.PersonalInfo.GeoLevel3 != null ? string.Format("<fid:geoLevel3>{0}</fid:geoLevel3>", Customer.PersonalInfo.GeoLevel3.Value) : "",
                Customer.PersonalInfo.GeoLevel4 != null ? string.Format("<fid:geoLevel4>{0}</fid:geoLevel4>", Customer.PersonalInfo.GeoLevel4.Value) : "",
                Customer.PersonalInfo.GeoLevel5 != null ? string.Format("<fid:geoLevel5>{0}</fid:geoLevel5>", Customer.PersonalInfo.GeoLevel5.Value) : "",
                Customer.PersonalInfo.FacebookId != null ? @"<fid:facebookId>" + XmlText(Customer.PersonalInfo.FacebookId) + "</fid:facebookId>" : "",
                Customer.PersonalInfo.TwitterId != null ? @"<fid:twitterId>" + XmlText(Customer.PersonalInfo.TwitterId) + "</fid:twitterId>" : "",
                Customer.PersonalInfo.InstagramId != null ? @"<fid:instagramId>" + XmlText(Customer.PersonalInfo.InstagramId) + "</fid:instagramId>" : "",
                Customer.PersonalInfo.YoutubeId != null ? @"<fid:youtubeId>" + XmlText(Customer.PersonalInfo.YoutubeId) + "</fid:youtubeId>" : "");

            // Appended after the fixed fields but still inside personalInfo. Each entry, in list
            // order, gives one customerDynamicFields element with a raw id and an escaped value;
            // an empty list adds nothing.
            foreach (PersonalInfoDynamicField dynamic in Customer.PersonalInfo.DynamicFieldList)
            {
                body += string.Format(@"<fid:customerDynamicFields>
                                                            <fid:id>{0}</fid:id>
                                                            <fid:value>{1}</fid:value>
                                                        </fid:customerDynamicFields>", dynamic.Id, XmlText(dynamic.Value));
            }

            // ia.Active goes through ToLowerString, like the privacy flags, so a bool is sent as
            // "true" or "false".
            foreach (PersonalInfoInterestArea ia in Customer.PersonalInfo.InterestArea)
            {
                // Interest areas come after every dynamic field, so the two groups never
                // interleave in the output; an empty list adds nothing.
                body += string.Format(@"<fid:interestAreas>
                                                            <fid:id>{0}</fid:id>
                                                            <fid:active>{1}</fid:active>
                                                       </fid:interestAreas>", ia.Id, ia.Active.ToLowerString());
            }

            // Closes the personalInfo element opened in the template, adds the optional invite
            // data, then closes customer, the request, the body and the envelope. It must run
            // after both loops, or their elements would land outside personalInfo.
            body += @"</fid:personalInfo>
                                        " + (InviteCustomerId != null ? string.Format("<fid:inviteCustomerId>{0}</fid:inviteCustomerId>", InviteCustomerId) : "") + @"
                                        " + (InvitorCode != null ? @"<fid:invitor_code>" + XmlText(InvitorCode) + "</fid:invitor_code>" : "") + @"
                                     </fid:customer>
                                  </fid:RegistrationVCWithVerificationCodeRequest>
                               </soapenv:Body>
                            </soapenv:Envelope>";

            return body;
        }

        /// <summary>
        /// Builds the response from the reply text. The first descendant whose local name matches
        /// is taken, whatever its namespace. First throws InvalidOperationException when no such
        /// element exists. A missing answerCode makes int.Parse receive null and throw
        /// ArgumentNullException, and non-numeric text throws FormatException. Only AnswerCode is
        /// filled.
        /// </summary>
        protected override RegistrationVCWithVerificationCodeRP HandleResonde(string responseString)
        {

            XDocument doc;
            XmlReaderSettings settings = new XmlReaderSettings();
            // With CheckCharacters off, the reader accepts character references to characters
            // outside the XML character range instead of throwing on them.
            settings.CheckCharacters = false;
            // Both the StringReader and the XmlReader are disposed once XDocument.Load has read
            // the whole text into memory.
            using (StringReader sr = new StringReader(responseString))
            {
                using (XmlReader rdr = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(rdr);
                }
            }
            // Builds an expanded name prefix, so ns + "answerCode" converts to an XName in that
            // namespace; with a namespace urn:a it becomes {urn:a}answerCode.
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            // The response element is matched by local name only, but answerCode must be in
            // CUSTOMER_AREA_NS, or the lookup finds nothing.
            RegistrationVCWithVerificationCodeRP rp = doc.Descendants()
                                             .Where(x =>
                                                 x.Name.LocalName == "RegistrationVCWithVerificationCodeResponse")
                                             .Select(x => new RegistrationVCWithVerificationCodeRP()
                                             {
                                                 AnswerCode = int.Parse(x.Element(ns + "answerCode")?.Value),
                                             })
                                             .First();
            return rp;
        }

        /// <summary>
        /// Null becomes "", and anything else goes through ToString and then
        /// SecurityElement.Escape, which turns &lt;, &gt;, &amp;, " and ' into entities; "A&amp;B"
        /// becomes "A&amp;amp;B".
        /// </summary>
        private static string XmlText(object value)
        {
            return value == null ? "" : SecurityElement.Escape(value.ToString());
        }
    }
}
