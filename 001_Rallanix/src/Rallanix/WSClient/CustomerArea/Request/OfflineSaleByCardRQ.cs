/*
 * Builds the SOAP request that records an offline sale against a customer card, and reads back the
 * points the service reports. The request carries optional mobile, email and identity card,
 * discharged credits or points, total, ticket, node, products and local time. Body first fills a
 * String.Format template with the header fields, then appends one productList element per product,
 * and finally the local time, notes and closing tags. HandleResonde takes the answer code, the
 * customer's charged points and the movement's charged points from the response element.
 */
using bravovan.CustomerArea;
using Rallanix.WSClient.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    /// <summary>
    /// ProductList must be non-null before Body runs, because it is iterated without a check. Card,
    /// NodeId, ForeignId, LocalTime and Notes are always written, as empty elements when null.
    /// </summary>
    public class OfflineSaleByCardRQ : CustomerAreaRQ<Response.OfflineSaleByCardRP>
    {
        public string Card { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string IdentityCard { get; set; }


        public double? DischargedCredits { get; set; }
        public int? DischargedPoints { get; set; }
        public double? TotalMoney { get; set; }
        public string TicketID { get; set; }
        public long? VoucherID { get; set; }


        public long? NodeId { get; set; }

        //Detail
        public long? ForeignId { get; set; }

        public string Notes { get; set; }

        public int? OperatorForeignId { get; set; }
        public DateTime? LocalTime { get; set; }
        public List<Model.SaleProduct> ProductList { get; set; }

        public OfflineSaleByCardRQ()
        {

        }

        /// <summary>
        /// Null stays null and becomes an empty element body when concatenated. Other values are
        /// converted with ToString and escaped, so "5 &amp; 6" becomes "5 &amp;amp; 6".
        /// </summary>
        private static string EscapeXml(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }

        /// <summary>
        /// Number formats differ by field. DischargedCredits uses the invariant culture.
        /// DischargedPoints and ForeignId use plain ToString. TotalMoney, product price and product
        /// amount use the es-MX culture.
        /// </summary>
        protected override String Body()
        {
            // TotalMoney uses the pattern #0.000, which always gives three decimals: 12.5 is
            // written as 12.500 and 0.25 as 0.250. A null NodeId fills slot {6} with an empty
            // string, leaving nodeId empty instead of omitting it.
            string msgRQ = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:OfflineSaleByCardRequest>
                                 <fid:sessionID>{1}</fid:sessionID>
                             <fid:card>{2}</fid:card>
                             {3}
                             {4}
                             {5}
                             <fid:nodeId>{6}</fid:nodeId>
                             {7}
                             {8}
                             {9}
                             
                             {10}
                             <!--<fid:voucherID>{11}</fid:voucherID>-->
                             <!--<fid:operatorForeignId>{12}</fid:operatorForeignId>-->
                                 
                                 <!--<fid:paymentMethod>
                                    <fid:id>?</fid:id>
                                    <fid:foreignId>?</fid:foreignId>
                                    <fid:code>?</fid:code>
                                    <fid:money>?</fid:money>
                                 </fid:paymentMethod>-->

                                 <fid:foreignID>{13}</fid:foreignID>",
                                 bravovan.Settings.CUSTOMER_AREA_NS,
                                 Session,
                                 EscapeXml(Card),
                                 Mobile != null ? "<fid:mobile>" + EscapeXml(Mobile) + "</fid:mobile>" : "",
                                 Email != null ? "<fid:email>" + EscapeXml(Email) + "</fid:email>" : "",
                                 IdentityCard != null ? "<fid:identityCard>" + EscapeXml(IdentityCard) + "</fid:identityCard>" : "",
                                 NodeId,
                                 DischargedCredits != null ? String.Format(CultureInfo.InvariantCulture, "<fid:dischargedCredits>{0}</fid:dischargedCredits>", DischargedCredits.Value) : "",
                                 DischargedPoints != null ? "<fid:dischargedPoints>" + DischargedPoints.Value.ToString() + "</fid:dischargedPoints>" : "",
                                 TotalMoney != null ? "<fid:totalMoney>" + String.Format(new CultureInfo("es-MX"), "{0:#0.000}", TotalMoney) + "</fid:totalMoney>" : "",
                                 TicketID != null ? "<fid:ticketID>" + EscapeXml(TicketID) + "</fid:ticketID>" : "",
                                 VoucherID != null ? VoucherID.Value.ToString() : "",
                                 OperatorForeignId != null ? OperatorForeignId.Value.ToString() : "",
                                 ForeignId != null ? ForeignId.Value.ToString() : "");

            // Each product is appended after foreignID. Price uses #0.000. Amount uses #, which
            // writes 0 as an empty string because the pattern has no zero placeholder. A null
            // SaleTicketId leaves saleTicketId empty.
            foreach (var product in ProductList)
            {
                msgRQ += @"<fid:productList>
                                                    <fid:code>" + EscapeXml(product.Code) + @"</fid:code>
                                                    <fid:price>" + String.Format(new CultureInfo("es-MX"), "{0:#0.000}", product.Price) + @"</fid:price>
                                                    <fid:amount>" + String.Format(new CultureInfo("es-MX"), "{0:#}", product.Amount) + @"</fid:amount>
                                                    <fid:saleTicketId>" + (product.SaleTicketId != null ? String.Format("{0}", product.SaleTicketId.Value) : "") + @"</fid:saleTicketId>
                                                 </fid:productList>";
            }

            // LocalTime is written in the pattern yyyy-MM-dd'T'HH:mm:ss, with no zone or offset,
            // and a null value leaves localTime empty.
            msgRQ += @"<fid:localTime>" + (LocalTime != null ? LocalTime.Value.ToString("yyyy-MM-dd'T'HH:mm:ss") : "") + @"</fid:localTime>
                                 <fid:notes>" + EscapeXml(Notes) + @"</fid:notes>
                                 </fid:OfflineSaleByCardRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";

            return msgRQ;
        }

        protected override Response.OfflineSaleByCardRP HandleResonde(String responseString)
        {
            XDocument xmlAnswer;
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader s = new StringReader(responseString))
            using (XmlReader r = XmlReader.Create(s, settings))
                xmlAnswer = XDocument.Load(r);

            string ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // customer/pointsCharged and movement/chargedPoints are required: if a parent or child
            // is missing, reading .Value on null throws NullReferenceException inside First. Both
            // values go through Common.Utilities.ConvertDouble. A missing answerCode makes
            // Int32.Parse throw ArgumentNullException.
            Response.OfflineSaleByCardRP response = xmlAnswer.Descendants()
                                          .Where(x => x.Name.LocalName == "OfflineSaleByCardResponse")
                                          .Select(x => new Response.OfflineSaleByCardRP()
                                          {
                                              AnswerCode = Int32.Parse(x.Element(ns + "answerCode")?.Value),

                                              Customer_PointsCharged = Common.Utilities.ConvertDouble(x.Element(ns + "customer").Element(ns + "pointsCharged").Value),
                                              Movement_ChargedPoints = Common.Utilities.ConvertDouble(x.Element(ns + "movement").Element(ns + "chargedPoints").Value),
                                          }).First();

            return response;
        }


    }
}
