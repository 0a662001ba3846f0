/*
 * Builds a SOAP envelope that writes prize reviews for one movement, and parses the reply's answer
 * code. Body opens the request with the session and movement id, appends one prizesReviews element
 * per prize in list order, then closes the request and envelope. HandleResonde reads only
 * answerCode from the WriteReviewPrizesResponse element.
 */
using bravovan;
using bravovan.CustomerArea;
using Rallanix.Common;
using Rallanix.Model;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class WriteReviewPrizesRQ : CustomerAreaRQ<WriteReviewPrizesRP>
    {
        /// <summary>
        /// Always sent; an unset value goes out as 0.
        /// </summary>
        public long MovementId { get; set; }
        /// <summary>
        /// A public field rather than a property. It must be non-null before Body runs, or the loop
        /// throws; an empty list sends only the session and movement id.
        /// </summary>
        public List<ReviewPrize> PrizeList;

        public WriteReviewPrizesRQ() { }

        protected override string Body()
        {
            // Leaves the request element open; the prize loop and the closing append complete it.
            string body = String.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                            <soapenv:Header/>
                            <soapenv:Body>  
                                <fid:WriteReviewPrizesRequest>   
                                    <fid:session>{1}</fid:session>    
                                    <fid:movementId>{2}</fid:movementId>", Settings.CUSTOMER_AREA_NS,Session, MovementId);
            // PrizeId, CatalogId and StarRate are written raw, PrizeCode and Review are escaped,
            // and DateWriteReview goes through Utilities.DateFormat.
            foreach (ReviewPrize product in PrizeList)
            {
                body += string.Format(@"<fid:prizesReviews>        
                                        <fid:prizeId>{0}</fid:prizeId>         
                                        <fid:catalogId>{1}</fid:catalogId>
                                        <fid:prizeCode>{2}</fid:prizeCode>
                                        <fid:review>{3}</fid:review>
                                        <fid:starRate>{4}</fid:starRate>
                                        <fid:dateWriteReview>{5}</fid:dateWriteReview>
                                    </fid:prizesReviews>", product.PrizeId, product.CatalogId, XmlText(product.PrizeCode), XmlText(product.Review),product.StarRate, Utilities.DateFormat(product.DateWriteReview)); 
            }
            // Closes the request, the body and the envelope; it must come after the loop, or the
            // prize elements would fall outside the request.
            body += @"</fid:WriteReviewPrizesRequest>             
                            </soapenv:Body>
                            </soapenv:Envelope>";
            return body;
        }

        /// <summary>
        /// First throws when no WriteReviewPrizesResponse element is present, and int.Parse throws
        /// on a missing or non-numeric answerCode.
        /// </summary>
        protected override WriteReviewPrizesRP HandleResonde(string responseString)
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
            WriteReviewPrizesRP WriteReviewPrizesRP = doc.Descendants()
                                          .Where(x =>
                                              x.Name.LocalName == "WriteReviewPrizesResponse")
                                          .Select(x => new WriteReviewPrizesRP()
                                          {
                                              AnswerCode = int.Parse(x.Element(ns + "answerCode")?.Value),
                                          })
                                          .First();
            return WriteReviewPrizesRP;
        }

        /// <summary>
        /// Null gives "", and other values are escaped so markup characters in a review cannot
        /// break the envelope.
        /// </summary>
        private static string XmlText(object value)
        {
            return value == null ? "" : SecurityElement.Escape(value.ToString());
        }
    }
}
