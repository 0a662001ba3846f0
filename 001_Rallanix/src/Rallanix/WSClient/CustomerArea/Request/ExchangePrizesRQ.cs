/*
 * Builds the SOAP request that exchanges prizes for the session's customer, carrying notes,
 * shipping details and an optional voucher code, then parses the returned answer code. Body writes
 * the notes, one exchangeablePrizes block for each list entry, a shippingInformation block and the
 * voucher in that order. HandleResonde loads the reply with character checking off and maps the
 * first ExchangePrizesResponse element to an ExchangePrizesRP.
 */
using System.Xml.Linq;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using bravovan.CustomerArea;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using bravovan;
using System.Security;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class ExchangePrizesRQ : CustomerAreaRQ<ExchangePrizesRP>
    {
        public string Notes { get; set; }

        /// <summary>
        /// Starts as an empty list, so a request with no prizes added still serializes, just with
        /// no exchangeablePrizes blocks.
        /// </summary>
        public List<ExchangeablePrize> ExchangeablePrizes { get; set; } = new List<ExchangeablePrize>();

        /// <summary>
        /// Must be set before Body runs, because its members are read with no null check.
        /// </summary>
        public ShippingInformation ShippingInformation { get; set; }
        /// <summary>
        /// A null value leaves out the voucherCode element. An empty string still writes it, as an
        /// empty element.
        /// </summary>
        public string VoucherCode { get; set; }
        
        protected override string Body()
        {
            string body = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:ExchangePrizesRequest>
                             <fid:session>{Session}</fid:session>
                             <fid:notes>{SecurityElement.Escape(Notes)}</fid:notes>";
                            foreach (var ep in ExchangeablePrizes)
                            {
                                // The prize ID, code and quantity are always written. The four
                                // nullable members are written only when HasValue is true: for
                                // example, ShopId 12 with CatalogId null gives a shopId of 12 and
                                // no catalogId element.
                                body += $@"<fid:exchangeablePrizes>
                                <fid:prizeId>{ep.PrizeId}</fid:prizeId>
                                <fid:prizeCode>{ep.prizeCode}</fid:prizeCode>
                                <fid:quantity>{ep.Quantity}</fid:quantity>                                
								{(ep.ShopId.HasValue? $"<fid:shopId>{ep.ShopId.Value}</fid:shopId>" : "")}
								{(ep.CatalogId.HasValue? $"<fid:catalogId>{ep.CatalogId.Value}</fid:catalogId>" : "")}                                
                                {(ep.PointUse.HasValue? $"<fid:pointUse>{ep.PointUse.Value}</fid:pointUse>" : "")}
                                {(ep.moneyUse.HasValue ? $"<fid:moneyUse>{ep.moneyUse.Value}</fid:moneyUse>" : "")}
                             </fid:exchangeablePrizes>";
                            }
                             // Address lines, zip, contact name, note and foreignShipping are
                             // always written after escaping. ContactTelephone and VisitHour are
                             // left out only when null, so an empty string still gives an empty
                             // element.
                             body+= $@"<fid:shippingInformation>
                                <fid:address1>{SecurityElement.Escape(ShippingInformation.Address1)}</fid:address1>
                                <fid:address2>{SecurityElement.Escape(ShippingInformation.Address2)}</fid:address2>
                                <fid:address3>{SecurityElement.Escape(ShippingInformation.Address3)}</fid:address3>
                                <fid:zip>{SecurityElement.Escape(ShippingInformation.Zip)}</fid:zip>
                                {(ShippingInformation.ContactTelephone != null ? $"<fid:contactTelephone>{SecurityElement.Escape(ShippingInformation.ContactTelephone)}</fid:contactTelephone>": "")}
                                <fid:contactName>{SecurityElement.Escape(ShippingInformation.ContactName)}</fid:contactName>
                                {(ShippingInformation.VisitHour != null ? $"<fid:visitHour>{SecurityElement.Escape(ShippingInformation.VisitHour)}</fid:visitHour>" : "")}
                                <fid:note>{SecurityElement.Escape(ShippingInformation.Note)}</fid:note>
                                <fid:foreignShipping>{SecurityElement.Escape(ShippingInformation.ForeignShipping)}</fid:foreignShipping>								
                             </fid:shippingInformation>
								{((VoucherCode != null) ? $"<fid:voucherCode>{SecurityElement.Escape(VoucherCode)}</fid:voucherCode>" : "") }
                          </fid:ExchangePrizesRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
            return body;
        }

        protected override ExchangePrizesRP HandleResonde(string responseString)
        {
            XDocument xdoc;

            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader tr = new StringReader(responseString))
            using (XmlReader reader = XmlReader.Create(tr, settings))
            {
                xdoc = XDocument.Load(reader);
            }

            var ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // Parses the reply the same way as AnswerPollRQ: it matches the response element by
            // local name and looks up answerCode in the namespace, then runs int.Parse. A missing
            // or non-numeric answerCode throws.
            List<ExchangePrizesRP> exchangePrizes = (from x in xdoc.Descendants()
                                                 where (x.Name.LocalName == "ExchangePrizesResponse")
                                                 select new ExchangePrizesRP
                                                 {
                                                     AnswerCode = int.Parse(x.Element(ns + "answerCode").Value)
                                                 }).ToList();
                // Throws if the reply has no ExchangePrizesResponse element.
                return exchangePrizes.First();
        }
    }
}
