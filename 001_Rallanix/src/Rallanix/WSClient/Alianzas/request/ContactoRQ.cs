/*
 * Builds a SOAP "Contacto" envelope from the sender, recipient and message properties, and turns
 * the reply into a ContactoRP. Body fills the template with String.Format and escapes every string
 * property. HandleResonde parses the raw reply text, finds the ContactoResponse element and reads
 * its answer code and optional error text. The endpoint and success code come from AlianzasRQ.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Security;
using Rallanix.WSClient.Alianzas.response;
using Newtonsoft.Json;


namespace Rallanix.WSClient.Alianzas.request
{
    public class ContactoRQ : AlianzasRQ<ContactoRP>
    {
        public string Token { get; set; }
        public long IdCanal { get; set; }
        public long IdPrograma { get; set; }
        public short IdDispositivo { get; set; }
        public long IdUsuario { get; set; }
        public string Nombre { get; set; }
        public string Celular { get; set; }
        public string EmailRemitente { get; set; }
        public string EmailDestinatario { get; set; }
        public string Asunto { get; set; }
        public string cuerpoMsj { get; set; }
     
        public ContactoRQ() : base() { }

        /// <summary>
        /// Placeholder {0} is the namespace bound to the fm prefix. Numeric properties are written
        /// in their default ToString form and need no escaping. Strings pass through
        /// SecurityElement.Escape, so a &lt; or &amp; in a message body does not break the XML. A
        /// null string property ends up as an empty element, because Escape returns null and
        /// String.Format prints null as empty.
        /// </summary>
        protected override string Body()
        {
            return String.Format(@"<soapenv:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fm='{0}'>
               <soapenv:Header/>
               <soapenv:Body>
                  <fm:Contacto soapenv:encodingStyle='http://schemas.xmlsoap.org/soap/encoding/'>
                     <token xsi:type='xsd:string'>{1}</token>
                     <idCanal xsi:type='xsd:int'>{2}</idCanal>
                     <idPrograma xsi:type='xsd:int'>{3}</idPrograma>
                     <idDispositivo xsi:type='xsd:string'>{4}</idDispositivo>
                     <idUsuario xsi:type='xsd:long'>{5}</idUsuario>
                     <nombre xsi:type='xsd:string'>{6}</nombre>
                     <celular xsi:type='xsd:string'>{7}</celular>
                     <emailRemitente xsi:type='xsd:string'>{8}</emailRemitente>
                     <emailDestinatario xsi:type='xsd:string'>{9}</emailDestinatario>
                     <asunto xsi:type='xsd:string'>{10}</asunto>
                     <cuerpoMsj xsi:type='xsd:string'>{11}</cuerpoMsj>
                     <camposDinamicosContacto xsi:type='fm: CO_ArregloCamposDinamicosValorContacto' />
                  </fm:Contacto>
               </soapenv:Body>
            </soapenv:Envelope>",
            
                bravovan.Settings.ALIANZAS_NS,
                SecurityElement.Escape(this.Token),
                this.IdCanal,
                this.IdPrograma,
                this.IdDispositivo,
                this.IdUsuario,
                SecurityElement.Escape(this.Nombre),
                SecurityElement.Escape(this.Celular),
                SecurityElement.Escape(this.EmailRemitente),
                SecurityElement.Escape(this.EmailDestinatario),
                SecurityElement.Escape(this.Asunto),
                SecurityElement.Escape(this.cuerpoMsj)
            );
        }

        protected override ContactoRP HandleResonde(String responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new XmlReaderSettings();
            // Turning off character checking lets the reader load replies that hold characters XML
            // 1.0 forbids, instead of throwing.
            settings.CheckCharacters = false;
            using (StringReader str = new StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(str, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            // Matching on LocalName ignores the namespace of the response element, but
            // Element("answerCode") only finds children that have no namespace. First throws if
            // there is no ContactoResponse, and a missing or non-numeric answerCode also throws.
            // For <ContactoResponse><answerCode>100</answerCode></ContactoResponse>, AnswerCode is
            // 100 and Message stays null.
            ContactoRP rp = doc.Descendants()
                    .Where(x => x.Name.LocalName == "ContactoResponse")
                    .Select(x => new ContactoRP()
                    {
                        AnswerCode = int.Parse(x.Element("answerCode").Value),
                        Message = x.Element("textoError")?.Value
                    }).First();
            return rp;
        }
    }
}
