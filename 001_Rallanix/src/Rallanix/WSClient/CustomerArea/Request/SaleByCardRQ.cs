/*
 * Builds a sale-by-card SOAP envelope and reads the reply's answer code. Body first formats the
 * fixed fields. Every one of them is always emitted, even when empty, unlike the optional elements
 * in the other requests. It then appends one productList element per product, and finally adds
 * notes and the closing tags. Amounts use the invariant culture, so decimals always use a dot.
 * HandleResonde parses the reply into a SaleByCardRP holding only AnswerCode.
 */
using bravovan;
using bravovan.CustomerArea;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class SaleByCardRQ : CustomerAreaRQ<SaleByCardRP>
    {
        /// <summary>
        /// Card, Mobile, Email and IdentityCard are escaped and sent as empty elements when null.
        /// </summary>
        public string Card { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string IdentityCard { get; set; }
        /// <summary>
        /// Formatted with the invariant culture and no fixed precision, so 2.5 is sent as "2.5" and
        /// never "2,5"; null sends an empty element.
        /// </summary>
        public double? DischargedCredits { get; set; }
        public int? DischargedPoints { get; set; }
        /// <summary>
        /// Always rounded to three decimals with a dot: 12.5 becomes "12.500" and 1.23456 becomes
        /// "1.235". Null yields "", because string.Format writes a null argument as empty.
        /// </summary>
        public double? TotalMoney { get; set; }
        public long? TicketID { get; set; }
        public long? VoucherID { get; set; }
        /// <summary>
        /// Passed to the template as is, so null gives an empty nodeId element.
        /// </summary>
        public long? NodeId { get; set; }
        public long? ForeignId { get; set; }
        public string Notes { get; set; }
        public int? OperatorForeignId { get; set; }
        /// <summary>
        /// Must be non-null before Body runs; an empty list sends no productList elements.
        /// </summary>
        public List<SaleProduct> ProductList { get; set; }

        public SaleByCardRQ() : base() { }

        protected override string Body()
        {
            // Indices 0 to 13 match the 14 arguments in order, even though nodeId appears in the
            // template before dischargedCredits. The paymentMethod block is an XML comment inside
            // the string, so it is sent as a comment and ignored as data. The request element is
            // left open here and closed after the products.
            string body = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:SaleByCardRequest>
                             <fid:sessionID>{1}</fid:sessionID>
                             <fid:card>{2}</fid:card>
                             <fid:mobile>{3}</fid:mobile>
                             <fid:email>{4}</fid:email>
                             <fid:identityCard>{5}</fid:identityCard>
                             <fid:nodeId>{6}</fid:nodeId>
                             <fid:dischargedCredits>{7}</fid:dischargedCredits>
                             <fid:dischargedPoints>{8}</fid:dischargedPoints>
                             <fid:totalMoney>{9}</fid:totalMoney>
                             <fid:ticketID>{10}</fid:ticketID>
                             <fid:voucherID>{11}</fid:voucherID>
                             <fid:operatorForeignId>{12}</fid:operatorForeignId>
                             
                             <!--<fid:paymentMethod>
                                <fid:id>?</fid:id>
                                <fid:foreignId>?</fid:foreignId>
                                <fid:code>?</fid:code>
                                <fid:money>?</fid:money>
                             </fid:paymentMethod>-->

                             <fid:foreignID>{13}</fid:foreignID>",
                Settings.CUSTOMER_AREA_NS,
                Session,
                XmlText(Card),
                XmlText(Mobile),
                XmlText(Email),
                XmlText(IdentityCard),
                NodeId,
                DischargedCredits != null ? DischargedCredits.Value.ToString(CultureInfo.InvariantCulture) : "",
                DischargedPoints != null ? DischargedPoints.Value.ToString() : "",
                String.Format(CultureInfo.InvariantCulture, "{0:0.000}", TotalMoney),
                TicketID != null ? TicketID.Value.ToString() : "",
                VoucherID != null ? VoucherID.Value.ToString() : "",
                OperatorForeignId != null ? OperatorForeignId.Value.ToString() : "",
                ForeignId != null ? ForeignId.Value.ToString() : ""
                );

            // Each product gives one productList element: code escaped, price and amount rounded
            // to three decimals in the invariant culture (a price of 3 becomes "3.000"), and
            // saleTicketId empty when null.
            foreach (SaleProduct product in ProductList)
            {
                body += @"<fid:productList>
                                <fid:code>" + XmlText(product.Code) + @"</fid:code>
                                <fid:price>" + String.Format(CultureInfo.InvariantCulture, "{0:0.000}", product.Price) + @"</fid:price>
                                <fid:amount>" + String.Format(CultureInfo.InvariantCulture, "{0:0.000}", product.Amount) + @"</fid:amount>
                                <fid:saleTicketId>" + (product.SaleTicketId != null ? String.Format("{0}",product.SaleTicketId.Value) : "") + @"</fid:saleTicketId>
                             </fid:productList>";
            }

            // Notes follow the products, escaped and empty when null. This step closes the
            // request, the body and the envelope, so it must stay last.
            body += @"<fid:notes>" + XmlText(Notes) + @"</fid:notes>
                          </fid:SaleByCardRequest>
                       </soapenv:Body>
                   </soapenv:Envelope>";

            return body;
        }

        /// <summary>
        /// Takes the first element with local name SaleByCardResponse in any namespace, and reads
        /// its answerCode in CUSTOMER_AREA_NS. A missing response element, a missing answerCode or
        /// non-numeric text makes First or int.Parse throw.
        /// </summary>
        protected override SaleByCardRP HandleResonde(string responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            using (StringReader sr = new StringReader(responseString))
            {
                using (XmlReader rdr = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(rdr);
                }
            }
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            SaleByCardRP UpdateCustomerPhotoRP = doc.Descendants()
                                          .Where(x =>
                                              x.Name.LocalName == "SaleByCardResponse")
                                          .Select(x => new SaleByCardRP()
                                          {
                                              AnswerCode = int.Parse(x.Element(ns + "answerCode")?.Value),
                                          })
                                          .First();

            return UpdateCustomerPhotoRP;
        }

        /// <summary>
        /// Null gives "", and other values are escaped so &lt;, &gt;, &amp;, " and ' cannot break
        /// the envelope.
        /// </summary>
        private static string XmlText(object value)
        {
            return value == null ? "" : SecurityElement.Escape(value.ToString());
        }
    }
}
