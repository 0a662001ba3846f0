/*
 * Builds the SOAP "LoginWS" envelope from the channel, program, device and operator credentials,
 * and reads back a token. Body escapes only the two string fields. HandleResonde loads the reply
 * text and maps LoginWSResponse into a LoginWSRP with the answer code, the token and optional
 * error text.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Security;
using Rallanix.WSClient.Alianzas.response;

namespace Rallanix.WSClient.Alianzas.request
{
    public class LoginWSRQ : AlianzasRQ<LoginWSRP>
    {
        public int IdCanal { get; set; } 
        public int IdPrograma { get; set; }
        public int IdDispositivo { get; set; } 
        public String OperadorWS { get; set; } 
        public String Contrasenia { get; set; }
        
        public LoginWSRQ() : base() { }

        /// <summary>
        /// The three int IDs fill placeholders 1 to 3 as plain numbers. OperadorWS and Contrasenia
        /// are XML-escaped, so an ampersand in a password becomes &amp;amp; rather than breaking
        /// the envelope.
        /// </summary>
        protected override string Body()
        {
            return String.Format(@"<soapenv:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fm='{0}'>
               <soapenv:Header/>
               <soapenv:Body>
                  <fm:LoginWS soapenv:encodingStyle='http://schemas.xmlsoap.org/soap/encoding/'>
                     <idCanal xsi:type='xsd:int'>{1}</idCanal>
                     <idPrograma xsi:type='xsd:int'>{2}</idPrograma>
                     <idDispositivo xsi:type='xsd:string'>{3}</idDispositivo>
                     <operadorWS xsi:type='xsd:string'>{4}</operadorWS>
                     <contrasenia xsi:type='xsd:string'>{5}</contrasenia>
                  </fm:LoginWS>
               </soapenv:Body>
            </soapenv:Envelope>",
            
                bravovan.Settings.ALIANZAS_NS,
                this.IdCanal,
                this.IdPrograma,
                this.IdDispositivo,
                SecurityElement.Escape(this.OperadorWS),
                SecurityElement.Escape(this.Contrasenia)
            );
        }

        protected override LoginWSRP HandleResonde(String responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new XmlReaderSettings();
            // Turns off character checking so that replies with characters outside the XML 1.0
            // range still load.
            settings.CheckCharacters = false;
            using (StringReader str = new StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(str, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            // Unlike textoError, token is read without a null check. A LoginWSResponse that lacks
            // a token element throws NullReferenceException, and so does one without answerCode.
            // First throws if the element is absent entirely.
            LoginWSRP rp = doc.Descendants()
                    .Where(x => x.Name.LocalName == "LoginWSResponse")
                    .Select(x => new LoginWSRP()
                    {
                        AnswerCode = int.Parse(x.Element("answerCode").Value),
                        Token = x.Element("token").Value,
                        Message = x.Element("textoError")?.Value
                        
                    }).First();
            return rp;
        }
    }
}
