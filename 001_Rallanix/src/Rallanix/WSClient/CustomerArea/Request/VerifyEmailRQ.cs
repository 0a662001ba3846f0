/*
 * Builds a verify-email SOAP envelope in a single format call and parses the reply's answer code.
 * The session and campaign are always sent, while email, mobile and device type appear only when
 * set. HandleResonde finds the response element by local name and reads answerCode in
 * CUSTOMER_AREA_NS.
 */
using bravovan;
using bravovan.CustomerArea;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class VerifyEmailRQ : CustomerAreaRQ<VerifyEmailRP>
    {
        /// <summary>
        /// Always sent; as a long it cannot be empty, so an unset value goes out as 0.
        /// </summary>
        public long CampaignID { get; set; }
        /// <summary>
        /// Email and Mobile are left out when null, but an empty string still sends an empty
        /// element.
        /// </summary>
        public string Email { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// Sent as the enum's underlying integer through the cast, not its name, so a member with
        /// value 2 gives &lt;fid:deviceType&gt;2&lt;/fid:deviceType&gt;.
        /// </summary>
        public DeviceType? DeviceType { get; set; }

        public VerifyEmailRQ() { }

        protected override string Body()
        {
            // Unlike the requests with lists, this template holds the whole envelope, closing tags
            // included, so nothing is appended afterwards.
            string body = string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:VerifyEmailRequest>
                                 <fid:session>{1}</fid:session>
                                 <fid:campaignId>{2}</fid:campaignId>
                                 {3}                                
                                 {4}
                                 {5}
                              </fid:VerifyEmailRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>",
                Settings.CUSTOMER_AREA_NS,
                Session,
                CampaignID,
                Email != null ? @"<fid:email>" + XmlText(Email) + "</fid:email>" : "",
                Mobile != null ? @"<fid:mobile>" + XmlText(Mobile) + "</fid:mobile>" : "",
                DeviceType != null ? string.Format("<fid:deviceType>{0}</fid:deviceType>", ((int)DeviceType)) : ""
                );

            return body;
        }

        /// <summary>
        /// Only AnswerCode is read. A reply without VerifyEmailResponse makes First throw, and a
        /// missing or non-numeric answerCode makes int.Parse throw.
        /// </summary>
        protected override VerifyEmailRP HandleResonde(string responseString)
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
            VerifyEmailRP VerifyEmailRP = doc.Descendants()
                                          .Where(x =>
                                              x.Name.LocalName == "VerifyEmailResponse")
                                          .Select(x => new VerifyEmailRP()
                                          {
                                              AnswerCode = int.Parse(x.Element(ns + "answerCode")?.Value),
                                          })
                                          .First();
            return VerifyEmailRP;
        }

        /// <summary>
        /// Null gives "", and other values are escaped through SecurityElement.Escape.
        /// </summary>
        private static string XmlText(object value)
        {
            return value == null ? "" : SecurityElement.Escape(value.ToString());
        }
    }
}
