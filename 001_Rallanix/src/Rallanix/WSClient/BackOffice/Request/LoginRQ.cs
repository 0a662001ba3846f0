/*
 * Builds the SOAP login request from a username and password, and parses the reply into a LoginRP
 * with the operator's details. Body escapes both credentials into a LoginRequest next to the
 * inherited SessionID. HandleResonde loads the reply and reads the answer code from the first
 * LoginResponse element. It then reads the first operator element found under it, along with every
 * flags entry that operator holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Rallanix.WSClient.BackOffice.Response;
using Rallanix.WSClient.Model;
using bravovan;
using bravovan.BackOffice;

namespace Rallanix.WSClient.BackOffice.Request
{
    public class LoginRQ : BackOfficeRQ<LoginRP>
    {
        public string Username { get; set; }
        public string Password { get; set; }

        #region Constructor

        public LoginRQ()
        {
        }

        #endregion

        #region Methods

        protected override string Body()
        {
            // Only the fid prefix is declared here, since the request uses the first namespace
            // alone.
            return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.BACK_OFFICE_NS}'>
                       <soapenv:Header/>
                       <soapenv:Body>
                          <fid:LoginRequest>
                             <fid:sessionId>{SessionID}</fid:sessionId>
                             <fid:username>{EscapeXml(Username)}</fid:username>
                             <fid:password>{EscapeXml(Password)}</fid:password>
                          </fid:LoginRequest>
                       </soapenv:Body>
                    </soapenv:Envelope>";
        }

        /// <summary>
        /// SecurityElement.Escape turns the XML special characters into entities, so a password of
        /// "a&lt;b" is sent as "a&amp;lt;b". Null stays null and is written as an empty element.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }

        protected override LoginRP HandleResonde(string responseString)
        {
            XDocument xmlDoc;
            var settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            using (var stringReader = new StringReader(responseString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }

            var ns = "{" + Settings.BACK_OFFICE_NS + "}";
            var ns2 = "{" + Settings.BACK_OFFICE_NS2 + "}";
            var resp =
                (from x in xmlDoc.Descendants()
                    where x.Name.LocalName == "LoginResponse"
                    select new LoginRP
                    {
                        // The operator is found by local name at any depth, and First makes a
                        // reply with no operator element throw InvalidOperationException. Its id,
                        // username, name, surname and language are all required, and the numeric
                        // ones are parsed.
                        AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                        Operator = (from x1 in x.Descendants()
                            where x1.Name.LocalName == "operator"
                            select new Operator
                            {
                                Id = int.Parse(x1.Element(ns2 + "id").Value),
                                Username = x1.Element(ns2 + "username").Value,
                                Name = x1.Element(ns2 + "name").Value,
                                Surname = x1.Element(ns2 + "surname").Value,
                                Language = short.Parse(x1.Element(ns2 + "language").Value),
                                Flags = (from x2 in x1.Descendants(ns + "flags")
                                select new Flag
                                    {
                                        // Outer flags entries are matched in the first namespace,
                                        // while their inner flags and isEnabled values sit in the
                                        // second. IsEnabled is true only for the exact text
                                        // "true", so "True" or "1" count as false.
                                        Flags = short.Parse(x2.Element(ns2 + "flags").Value),
                                        IsEnabled = x2.Element(ns2 + "isEnabled").Value == "true",
                                    }).ToList()
                            }).First()
                    }).First();

            return resp;
        }

        #endregion
    }
}
