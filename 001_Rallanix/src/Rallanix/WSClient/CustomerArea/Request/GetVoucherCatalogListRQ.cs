/*
 * Builds the SOAP request that asks the customer-area service for a voucher catalog and turns the
 * reply into a GetVoucherCatalogListRP. Body fills one envelope template from the session value,
 * the optional filter and validity flag, and the pagination block. HandleResonde parses the
 * returned string, finds the response element, and maps each voucherList, its prize catalog
 * entries, and each prize's category and flags into model objects. The two methods share no state
 * beyond the properties the caller sets and the namespace read from
 * bravovan.Settings.CUSTOMER_AREA_NS.
 */
using bravovan.CustomerArea;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using bravovan.Model;

/// <summary>
/// CustomerArea_GetVoucherCatalogListRQ
/// The object is creating with a string with the format of the XML request.
/// </summary>
namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// Set Filter, Valid and Pagination before the body is built. Each is optional in Body: a null
    /// value leaves its element out of the envelope.
    /// </summary>
    public class GetVoucherCatalogListRQ : CustomerAreaRQ<Response.GetVoucherCatalogListRP>
    {
        // Input parameters
        //[In] Message (required)
        public string Filter { get; set; }

        //[In] boolean (required)
        public Int32? Valid { get; set; }

        //[In] Pagination (required)
        public Pagination Pagination;

        //[In] integer (required)
        public String PrizeCode { get; set; }   //can be empty

        //[In] long (required)
        public long? PrizeId { get; set; }  //can be empty

        public GetVoucherCatalogListRQ()
        {

        }

        /// <summary>
        /// The template binds the service namespace to the fid prefix as {0}, so every request
        /// element is qualified with the same namespace the response parser looks up later. Filter
        /// is passed through SecurityElement.Escape. Valid is written as an integer, and Pagination
        /// inserts its own XML through toXMLString.
        /// </summary>
        protected override String Body()
        {
            // For example, with Filter = "A&B" and Valid = 1 the body holds
            // <fid:filter>A&amp;B</fid:filter> and <fid:valid>1</fid:valid>. When both are null,
            // those two slots become empty strings.
            string msgRQ = String.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:GetVoucherCatalogListRequest>
                             <fid:sessionID>{1}</fid:sessionID>
                             {2}
                             {3}                             
                             <!--<fid:prizeCode>{4}</fid:prizeCode>
                             <fid:prizeId>{5}</fid:prizeId>-->
                            {6}
                          </fid:GetVoucherCatalogListRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>",
                    bravovan.Settings.CUSTOMER_AREA_NS,
                    Session,
                    Filter != null ? "<fid:filter>" + SecurityElement.Escape(Filter) + "</fid:filter>" : "",
                    Valid != null ? string.Format("<fid:valid>{0}</fid:valid>", Valid.Value) : "",
                    PrizeCode,
                    PrizeId,
                    Pagination != null ? Pagination.toXMLString() : "");

            return msgRQ;
        }

        protected override Response.GetVoucherCatalogListRP HandleResonde(String responseString)
        {
            XDocument xmlAnswer;
            // CheckCharacters = false stops the reader from rejecting characters outside the XML
            // character range. Malformed markup still makes XDocument.Load throw XmlException.
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader s = new StringReader(responseString))
            using (XmlReader r = XmlReader.Create(s, settings))
                xmlAnswer = XDocument.Load(r);

            // Child elements are matched by full name in this namespace. A reply in another
            // namespace URI still yields the response element, which is matched by local name
            // only, but none of its children.
            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // Takes the first descendant named GetVoucherCatalogListResponse in any namespace;
            // First throws InvalidOperationException when there is none. answerCode, each
            // voucher's id and voucherCode, and each prize's id, points, moneyValue, stock and
            // maxToExchange are required: a missing one throws NullReferenceException, and
            // non-numeric integers throw FormatException. voucherList and prizeCatalogList are
            // found at any depth. An entry without a direct prize child gets an empty Prize, not
            // null. A missing category gives null. Flags must exist because First is used, and a
            // flag is true only for the exact text "true".
            Response.GetVoucherCatalogListRP response = xmlAnswer.Descendants()
                                                      .Where(x => x.Name.LocalName == "GetVoucherCatalogListResponse")
                                                      .Select(x => new Response.GetVoucherCatalogListRP()
                                                      {
                                                          AnswerCode = Int32.Parse(x.Element(ns + "answerCode").Value),
                                                          VoucherLists = x.Descendants(ns + "voucherList").Select(x1 => new Model.VoucherList()
                                                          {
                                                              Id = Int64.Parse(x1.Element(ns + "id").Value),
                                                              VoucherCode = x1.Element(ns + "voucherCode").Value,
                                                              ExpirationDate = x1.Element(ns + "expirationDate") != null ? (DateTime?)Common.Utilities.ParseDate(x1.Element(ns + "expirationDate")?.Value) : null,

                                                              PrizeCatalogList = x1.Descendants(ns + "prizeCatalogList").Select(x2 => new Model.VoucherList.PrizeCatalog()
                                                              {
                                                                  Prize = x2.Element(ns + "prize") != null ? x2.Descendants(ns + "prize").Select(x3 => new Model.VoucherList.Prize()
                                                                  {
                                                                      Id = Int64.Parse(x3.Element(ns + "id").Value),

                                                                      Name = x3.Element(ns + "name")?.Value,
                                                                      Description = x3.Element(ns + "description")?.Value,
                                                                      Points = Common.Utilities.ConvertDouble(x3.Element(ns + "points").Value),
                                                                      MoneyValue = Common.Utilities.ConvertDouble(x3.Element(ns + "moneyValue").Value),
                                                                      Stock = Int32.Parse(x3.Element(ns + "stock").Value),
                                                                      MaxToExchange = Int32.Parse(x3.Element(ns + "maxToExchange").Value),
                                                                      PrizeCode = x3.Element(ns + "prizeCode")?.Value,

                                                                      //--CATEGORY--
                                                                      Category = x3.Element(ns + "category") != null ? x3.Elements(ns + "category").Select(x4 => new Model.VoucherList.Category()
                                                                      {
                                                                          Id = Int64.Parse(x4.Element(ns + "id").Value),
                                                                          Description = x4.Element(ns + "description").Value
                                                                      }).FirstOrDefault() : null,

                                                                      //--FLAGS-- 
                                                                      Flags = x3.Elements(ns + "flags").Select(x4 => new Model.VoucherList.Flag()
                                                                      {
                                                                          Enabled = x4.Element(ns + "enabled").Value == "true",
                                                                          Seasonal = x4.Element(ns + "seasonal")?.Value == "true",
                                                                          OutstandingPrize = x4.Element(ns + "outstandingPrize")?.Value == "true"
                                                                      }).First(),

                                                                      //--IMAGES--
                                                                      PathImage = x3.Element(ns + "pathImage")?.Value,
                                                                      PathImageAbsolute = x3.Element(ns + "pathImageAbsolute")?.Value

                                                                  }).FirstOrDefault() : new Model.VoucherList.Prize()
                                                              }).ToList()
                                                          }).ToList()
                                                      }).First();

            // The projections run inside the First call above, so any parse error surfaces there.
            // A returned object already holds fully built lists.
            return response;
        }
    }
}
