/*
 * Builds the terminal login request, which sends a device serial number together with operator
 * credentials, and reads the reply into a SynchroAndLoginRP. The result holds an answer code, a
 * session ID, and the logged-in operator with that operator's flags and permission profile. Body
 * and HandleResonde override TerminalRQ members. Body declares only the TERMINAL_AREA_NS
 * namespace, while parsing reads the operator details from TERMINAL_AREA_NS2. The reply must
 * contain every expected element, or parsing throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Response;

namespace Rallanix.WSClient.Terminal.Request
{
    /// <summary>
    /// Unlike the search request, this request does not write SessionID into its body.
    /// </summary>
    public class SynchroAndLoginRQ : TerminalRQ<SynchroAndLoginRP>
    {
        /// <summary>
        /// SerialNumber, Username and Password are always written to the body; only ForeignID is
        /// optional, and it is left out when null.
        /// </summary>
        public String SerialNumber { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }
        public String ForeignID { get; set; }

        public SynchroAndLoginRQ() : base()
        {
        }

        /// <summary>
        /// Each value goes through SecurityElement.Escape, so a password such as a&lt;b&amp;c is
        /// sent as a&amp;lt;b&amp;amp;c and cannot break the envelope. An empty ForeignID still
        /// produces an empty foreignID element, because only null removes it.
        /// </summary>
        protected override String Body()
        {
            // Only the fid prefix is declared here, bound to TERMINAL_AREA_NS.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.TERMINAL_AREA_NS + @"'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:SynchroAndLoginRequest>
                             <fid:serialNumber>" + SecurityElement.Escape(SerialNumber) + @"</fid:serialNumber>
                             <fid:username>" + SecurityElement.Escape(Username) + @"</fid:username>
                             <fid:password>" + SecurityElement.Escape(Password) + @"</fid:password>
                             " + (ForeignID != null ? "<fid:foreignID>" + SecurityElement.Escape(ForeignID) + "</fid:foreignID>" : "") + @"
                          </fid:SynchroAndLoginRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
        }

        /// <summary>
        /// Loads the reply with CheckCharacters = false, as the search request does, so unusual
        /// characters in operator names do not stop the load. It then maps the
        /// SynchroAndLoginResponse element to the result: the answer code and session ID come from
        /// ns, and the operator fields from ns2.
        /// </summary>
        protected override SynchroAndLoginRP HandleResonde(String responseString)
        {
            XDocument doc;
            var settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader sreader = new StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(sreader, settings))
                {
                    // The document is fully loaded before the readers close, so the later queries
                    // do not touch the stream.
                    doc = XDocument.Load(reader);
                }
            }

            var ns = "{" + Settings.TERMINAL_AREA_NS + "}";
            var ns2 = "{" + Settings.TERMINAL_AREA_NS2 + "}";

            // First() throws InvalidOperationException when the response, operator or profile
            // element is missing, and only the first operator and first profile are kept. A
            // missing leaf element throws when .Value is read, and non-numeric id, language, flags
            // or rights text makes Parse throw FormatException. Flag elements are found by their
            // qualified name in ns, but their inner flags and isEnabled values are read from ns2.
            // If no such flag element exists, Flags is an empty list. Each permission is true only
            // for the exact text "true".
            return doc.Descendants().Where(x => x.Name.LocalName == "SynchroAndLoginResponse")
            .Select(x => new SynchroAndLoginRP()
            {
                AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                SessionID = x.Element(ns + "sessionID").Value,
                Operator = x.Descendants().Where(x1 => x1.Name.LocalName == "operator").Select(x1 =>
                        new Operator()
                        {
                            Id = int.Parse(x1.Element(ns2+"id").Value),
                            Username = x1.Element(ns2+"username").Value,
                            Name = x1.Element(ns2+"name").Value,
                            Surname = x1.Element(ns2+"surname").Value,
                            Language = short.Parse(x1.Element(ns2+"language").Value),
                            Flags = x1.Descendants(ns+"flags").Select(x2 => new Flag()
                            {
                                Flags = short.Parse(x2.Element(ns2+"flags").Value),
                                IsEnabled = x2.Element(ns2+"isEnabled").Value == "true"
                            }).ToList(),
                            Profile = x1.Descendants().Where(x2 => x2.Name.LocalName == "profile")
                            .Select( x2 => new Profile()
                            {
                                Rights              = long.Parse(x2.Element(ns2+"rights").Value),
                                CanDoNewCard        = x2.Element(ns2+"canDoNewCard").Value=="true",
                                CanChargeCredits    = x2.Element(ns2+"canChargeCredits").Value=="true",
                                CanDischargeCredits = x2.Element(ns2+"canDischargeCredits").Value=="true",
                                CanChargePoints     = x2.Element(ns2+"canChargePoints").Value=="true",
                                CanDischargePoints  = x2.Element(ns2+"canDischargePoints").Value=="true",
                                CanDoSale           = x2.Element(ns2+"canDoSale").Value=="true",
                                CanApplyDiscount    = x2.Element(ns2+"canApplyDiscount").Value=="true",
                                CanAcceptVouchers   = x2.Element(ns2+"canAcceptVouchers").Value=="true",
                                CanDeliverPromotions = x2.Element(ns2+"canDeliverPromotions").Value=="true",
                                CanLockCard         = x2.Element(ns2+"canLockCard").Value=="true",
                                CanUnlockCard       = x2.Element(ns2+"canUnlockCard").Value=="true",
                                CanReplaceCard      = x2.Element(ns2+"canReplaceCard").Value=="true",
                                CanSearchCustomer   = x2.Element(ns2+"canSearchCustomer").Value=="true",
                                CanExchangePrizes   = x2.Element(ns2+"canExchangePrizes").Value=="true",
                                CanDeliverPrizes    = x2.Element(ns2+"canDeliverPrizes").Value=="true",
                                CanExtendExpirationDate = x2.Element(ns2+"canExtendExpirationDate").Value=="true",
                                CanModifyCategory   = x2.Element(ns2+"canModifyCategory").Value=="true",
                                CanDeliverStatusPoints = x2.Element(ns2+"canDeliverStatusPoints").Value=="true",
                                CanRequestPoints    = x2.Element(ns2+"canRequestPoints").Value=="true",
                                CanCancelTransaction= x2.Element(ns2+"canCancelTransaction").Value=="true",
                                CanTransferPoints   = x2.Element(ns2+"canTransferPoints").Value=="true",
                                CanCancelOtherTerminalTransactions = x2.Element(ns2+"canCancelOtherTerminalTransactions").Value=="true",
                                CanCancelTransactionById = x2.Element(ns2+"canCancelTransactionById").Value=="true",
                                CanLockCustomers     = x2.Element(ns2+"canLockCustomers").Value=="true",
                                CanUnlockCustomers   = x2.Element(ns2+"canUnlockCustomers").Value=="true",
                                CanModifyCustomer    = x2.Element(ns2+"canModifyCustomer").Value=="true",
                                CanDoCheckIn         = x2.Element(ns2+"canDoCheckIn").Value=="true",
                                CanDoCheckOut        = x2.Element(ns2+"canDoCheckOut").Value=="true"
                            }).First()
                        }).First()
            }).First();
        }
    }
}
