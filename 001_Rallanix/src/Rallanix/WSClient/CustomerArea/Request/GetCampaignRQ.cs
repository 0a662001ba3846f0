/*
 * Requests a campaign's settings from the customer-area SOAP service and maps the reply into a
 * GetCampaignRP. Body builds a SOAP envelope that carries only the Session value. HandleResonde
 * parses the reply text and finds the response element by local name. It then reads the answer
 * code, the first campaign element and, inside that, the first completeCustomerFields block. Both
 * methods use Settings.CUSTOMER_AREA_NS, so the namespace bound in the request is the one the
 * reply's child elements must carry to be found. Parsing is all-or-nothing: a missing element or
 * an unparsable number throws instead of giving a partly filled result.
 */
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using Rallanix.WSClient.CustomerArea.Response;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// The generic argument ties this request to GetCampaignRP, the type HandleResonde must return.
    /// The class adds no fields of its own; everything the envelope needs comes from Session and
    /// Settings.
    /// </summary>
    public class GetCampaignRQ : CustomerAreaRQ<GetCampaignRP>
    {
        /// <summary>
        /// GetCampaign, Este web service permite obtener información de la campaña
        /// </summary>
        public GetCampaignRQ() : base() { }

        /// <summary>
        /// Builds the request by plain string concatenation. The fid prefix is bound to
        /// Settings.CUSTOMER_AREA_NS, and Session becomes the text of fid:session, the only
        /// parameter this operation sends. The Header element is present but empty.
        /// </summary>
        protected override string Body()
        {
            // The envelope namespace is the SOAP 1.1 one. The verbatim string keeps its line
            // breaks and indentation, which only add whitespace between elements.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                        <soapenv:Header/> 
                        <soapenv:Body>  
                        <fid:GetCampaignRequest>   
                            <fid:session >" + Session + @"</fid:session>
                        </fid:GetCampaignRequest>
                    </soapenv:Body>
                  </soapenv:Envelope>";
        }
        /// <summary>
        /// Turns the raw reply into a GetCampaignRP in two steps: it loads the whole text into an
        /// XDocument, then runs one nested LINQ query whose three First calls each take the first
        /// match in document order. The reply must hold a GetCampaignResponse element, a campaign
        /// element below it and a completeCustomerFields element below that. If any of them is
        /// absent, First throws InvalidOperationException.
        /// </summary>
        protected override GetCampaignRP HandleResonde(string responseString)
        {
            // Declared outside the using blocks so the loaded document outlives the string reader
            // and XML reader, which are disposed before the query runs. XDocument.Load reads the
            // whole input, so nothing after this depends on the readers.
            XDocument doc;
            using (StringReader sr = new StringReader(responseString))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // Relaxes the reader's XML character checking, so character references outside the
                // legal XML range in the reply do not stop the load. Input that is not well-formed
                // still makes Load throw XmlException.
                settings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            // This is the expanded-name prefix in LINQ to XML's "{namespace}local" form. Appending
            // a local name, as in ns + "answerCode", gives an XName that matches only elements in
            // the customer-area namespace. An element with the same local name in another
            // namespace, or in none, is not found.
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            // The outer element is matched on LocalName alone and searched at every depth of the
            // document. Because of this, the SOAP Envelope and Body wrappers need no special
            // handling, and the response element's own namespace is not checked. If several
            // elements match, only the first in document order is mapped.
            GetCampaignRP rp = (from x in doc.Descendants()
                          where x.Name.LocalName == "GetCampaignResponse"
                          select new GetCampaignRP()
                          {
                              // Element looks only at direct children, so answerCode must sit
                              // immediately under GetCampaignResponse. If the element is missing,
                              // Element returns null and .Value throws NullReferenceException.
                              // Text such as "abc" throws FormatException, and a value beyond int
                              // range throws OverflowException. Example:
                              // <answerCode>0</answerCode> gives AnswerCode 0.
                              AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                              Campaign = (from x1 in x.Descendants()
                                          where x1.Name.LocalName == "campaign"
                                          select new Rallanix.WSClient.Model.Campaign()
                                          {
                                              // The campaign element is found at any depth below
                                              // the response by local name, but each of its fields
                                              // is read as a direct child in the customer-area
                                              // namespace. Id is parsed as long and Code as int,
                                              // so an id of 3000000000 parses while the same text
                                              // in code throws OverflowException. The text fields
                                              // take the element text unchanged, and an empty
                                              // element gives "". The three amount fields go
                                              // through int.Parse and fail the same way as
                                              // answerCode.
                                              Id = long.Parse(x1.Element(ns + "id").Value),
                                              Code = int.Parse(x1.Element(ns + "code").Value),
                                              Name = x1.Element(ns + "name").Value,
                                              Description = x1.Element(ns + "description").Value,
                                              DirLogo = x1.Element(ns + "dirLogo").Value,
                                              PathImageAbsolute = x1.Element(ns + "pathImageAbsolute").Value,
                                              PointsTag = x1.Element(ns + "pointsTag").Value,
                                              CreditsTag = x1.Element(ns + "creditsTag").Value,
                                              AmountDaysExpiration = int.Parse(x1.Element(ns + "amountDaysExpiration").Value),
                                              AmountLastMovement = int.Parse(x1.Element(ns + "amountLastMovement").Value),
                                              AmountPrizes = int.Parse(x1.Element(ns + "amountPrizes").Value),
                                              CompleteCustomerFields = (from x2 in x1.Descendants()
                                                                        where x2.Name.LocalName == "completeCustomerFields"
                                                                        select new Rallanix.WSClient.Model.CompleteCustomerFields()
                                                                        {
                                                                            // Each flag is true only when the element text is
                                                                            // exactly "true". "True", "1" and " true" all map to
                                                                            // false, because the string comparison is ordinal
                                                                            // and case-sensitive. The flags come in Show,
                                                                            // IsMandatory and IsReadOnly triples per customer
                                                                            // field. Every listed element must be present under
                                                                            // completeCustomerFields, or .Value throws
                                                                            // NullReferenceException.
                                                                            ShowName = x2.Element(ns + "showName").Value == "true" ? true : false,
                                                                            IsMandatoryName = x2.Element(ns + "isMandatoryName").Value == "true" ? true : false,
                                                                            IsReadOnlyName = x2.Element(ns + "isReadOnlyName").Value == "true" ? true : false,
                                                                            ShowSurname = x2.Element(ns + "showSurname").Value == "true" ? true : false,
                                                                            IsMandatorySurname = x2.Element(ns + "isMandatorySurname").Value == "true" ? true : false,
                                                                            IsReadOnlySurname = x2.Element(ns + "isReadOnlySurname").Value == "true" ? true : false,
                                                                            ShowBirthdate = x2.Element(ns + "showBirthdate").Value == "true" ? true : false,
                                                                            IsMandatoryBirthdate = x2.Element(ns + "isMandatoryBirthdate").Value == "true" ? true : false,
                                                                            IsReadOnlyBirthdate = x2.Element(ns + "isReadOnlyBirthdate").Value == "true" ? true : false,
                                                                            ShowAddress = x2.Element(ns + "showAddress").Value == "true" ? true : false,
                                                                            IsMandatoryAddress = x2.Element(ns + "isMandatoryAddress").Value == "true" ? true : false,
                                                                            IsReadOnlyAddress = x2.Element(ns + "isReadOnlyAddress").Value == "true" ? true : false,
                                                                            ShowAddressPrefix = x2.Element(ns + "showAddressPrefix").Value == "true" ? true : false,
                                                                            IsMandatoryAddressPrefix = x2.Element(ns + "isMandatoryAddressPrefix").Value == "true" ? true : false,
                                                                            IsReadOnlyAddressPrefix = x2.Element(ns + "isReadOnlyAddressPrefix").Value == "true" ? true : false,
                                                                            ShowZipCode = x2.Element(ns + "showZipCode").Value == "true" ? true : false,
                                                                            IsMandatoryZipCode = x2.Element(ns + "isMandatoryZipCode").Value == "true" ? true : false,
                                                                            IsReadOnlyZipCode = x2.Element(ns + "isReadOnlyZipCode").Value == "true" ? true : false,
                                                                            ShowCountry = x2.Element(ns + "showCountry").Value == "true" ? true : false,
                                                                            IsMandatoryCountry = x2.Element(ns + "isMandatoryCountry").Value == "true" ? true : false,
                                                                            IsReadOnlyCountry = x2.Element(ns + "isReadOnlyCountry").Value == "true" ? true : false,
                                                                            ShowGeoLevels = x2.Element(ns + "showGeoLevels").Value == "true" ? true : false,
                                                                            IsMandatoryGeoLevels = x2.Element(ns + "isMandatoryGeoLevels").Value == "true" ? true : false,
                                                                            IsReadOnlyGeoLevels = x2.Element(ns + "isReadOnlyGeoLevels").Value == "true" ? true : false,
                                                                            ShowDNI = x2.Element(ns + "showDNI").Value == "true" ? true : false,
                                                                            IsMandatoryDNI = x2.Element(ns + "isMandatoryDNI").Value == "true" ? true : false,
                                                                            IsReadOnlyDNI = x2.Element(ns + "isReadOnlyDNI").Value == "true" ? true : false,
                                                                            ShowDNIType = x2.Element(ns + "showDNIType").Value == "true" ? true : false,
                                                                            IsMandatoryDNIType = x2.Element(ns + "isMandatoryDNIType").Value == "true" ? true : false,
                                                                            IsReadOnlyDNIType = x2.Element(ns + "isReadOnlyDNIType").Value == "true" ? true : false,
                                                                            ShowTelephone = x2.Element(ns + "showTelephone").Value == "true" ? true : false,
                                                                            IsMandatoryTelephone = x2.Element(ns + "isMandatoryTelephone").Value == "true" ? true : false,
                                                                            IsReadOnlyTelephone = x2.Element(ns + "isReadOnlyTelephone").Value == "true" ? true : false,
                                                                            ShowFax = x2.Element(ns + "showFax").Value == "true" ? true : false,
                                                                            IsMandatoryFax = x2.Element(ns + "isMandatoryFax").Value == "true" ? true : false,
                                                                            IsReadOnlyFax = x2.Element(ns + "isReadOnlyFax").Value == "true" ? true : false,
                                                                            ShowMobile = x2.Element(ns + "showMobile").Value == "true" ? true : false,
                                                                            IsMandatoryMobile = x2.Element(ns + "isMandatoryMobile").Value == "true" ? true : false,
                                                                            IsReadOnlyMobile = x2.Element(ns + "isReadOnlyMobile").Value == "true" ? true : false,
                                                                            ShowEmail = x2.Element(ns + "showEmail").Value == "true" ? true : false,
                                                                            IsMandatoryEmail = x2.Element(ns + "isMandatoryEmail").Value == "true" ? true : false,
                                                                            IsReadOnlyEmail = x2.Element(ns + "isReadOnlyEmail").Value == "true" ? true : false,
                                                                            ShowGender = x2.Element(ns + "showGender").Value == "true" ? true : false,
                                                                            IsMandatoryGender = x2.Element(ns + "isMandatoryGender").Value == "true" ? true : false,
                                                                            IsReadOnlyGender = x2.Element(ns + "isReadOnlyGender").Value == "true" ? true : false,
                                                                            ShowNotes = x2.Element(ns + "showNotes").Value == "true" ? true : false,
                                                                            IsMandatoryNotes = x2.Element(ns + "isMandatoryNotes").Value == "true" ? true : false,
                                                                            IsReadOnlyNotes = x2.Element(ns + "isReadOnlyNotes").Value == "true" ? true : false,
                                                                            ShowCustomerDataCanBeUsedForPromotions = x2.Element(ns + "showCustomerDataCanBeUsedForPromotions").Value == "true" ? true : false,
                                                                            IsMandatoryCustomerDataCanBeUsedForPromotions = x2.Element(ns + "isMandatoryCustomerDataCanBeUsedForPromotions").Value == "true" ? true : false,
                                                                            IsReadOnlyCustomerDataCanBeUsedForPromotions = x2.Element(ns + "isReadOnlyCustomerDataCanBeUsedForPromotions").Value == "true" ? true : false,
                                                                            ShowCustomerDataCanBeUsedForStatistics = x2.Element(ns + "showCustomerDataCanBeUsedForStatistics").Value == "true" ? true : false,
                                                                            IsMandatoryCustomerDataCanBeUsedForStatistics = x2.Element(ns + "isMandatoryCustomerDataCanBeUsedForStatistics").Value == "true" ? true : false,
                                                                            IsReadOnlyCustomerDataCanBeUsedForStatistics = x2.Element(ns + "isReadOnlyCustomerDataCanBeUsedForStatistics").Value == "true" ? true : false,
                                                                            ShowCustomerDataCanBeUsedByOthers = x2.Element(ns + "showCustomerDataCanBeUsedByOthers").Value == "true" ? true : false,
                                                                            IsMandatoryCustomerDataCanBeUsedByOthers = x2.Element(ns + "isMandatoryCustomerDataCanBeUsedByOthers").Value == "true" ? true : false,
                                                                            IsReadOnlyCustomerDataCanBeUsedByOthers = x2.Element(ns + "isReadOnlyCustomerDataCanBeUsedByOthers").Value == "true" ? true : false,
                                                                            ShowAccountNumber = x2.Element(ns + "showAccountNumber").Value == "true" ? true : false,
                                                                            IsMandatoryAccountNumber = x2.Element(ns + "isMandatoryAccountNumber").Value == "true" ? true : false,
                                                                            IsReadOnlyAccountNumber = x2.Element(ns + "isReadOnlyAccountNumber").Value == "true" ? true : false,
                                                                            ShowFrequentFlyerNumber = x2.Element(ns + "showFrequentFlyerNumber").Value == "true" ? true : false,
                                                                            IsMandatoryFrequentFlyerNumber = x2.Element(ns + "isMandatoryFrequentFlyerNumber").Value == "true" ? true : false,
                                                                            IsReadOnlyFrequentFlyerNumber = x2.Element(ns + "isReadOnlyFrequentFlyerNumber").Value == "true" ? true : false
                                                                        }).First() // !! CompleteCustomerFields
                                          }).First() // !! campaign
                          }).First(); // !! GetCampaignResponse

            // The query ends in First rather than FirstOrDefault, so rp is never null here; a
            // reply without the expected elements has already thrown.
            return rp;
        }
    }
}
