/*
 * Builds the SOAP body that sets a new password using a recovery code, and turns the service reply
 * into a ChangePasswordByRecoveryRP. The inherited Send posts Body and passes the raw reply to
 * HandleResonde only when it contains "answerCode>0"; Response parses any other reply instead.
 */
using bravovan.CustomerArea.Response;
using bravovan.Model;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.CustomerArea.Request
{
    public class ChangePasswordByRecoveryRQ : CustomerAreaRQ<ChangePasswordByRecoveryRP>
    {
        public String Email { get; set; }
        public String Mobile { get; set; }
        public String VerificationCode { get; set; }
        public String NewPassword { get; set; }
        public ChangePasswordByRecoveryRQ()
        {
        }

        protected override string Body()
        {

            // Email and Mobile are left out only when null, so an empty string still sends an
            // empty element. All user values pass through SecurityElement.Escape, so &, <, > and
            // quotes cannot break the envelope. A null VerificationCode or NewPassword becomes an
            // empty element.
            string xml = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                        <soapenv:Header /> 
                        <soapenv:Body>  
                            <fid:ChangePasswordByRecoveryRequest>   
                                <fid:session>{Session}</fid:session>    
                                {(Email != null ? $"<fid:email>{SecurityElement.Escape(Email)}</fid:email>" : "")}
                                {(Mobile != null ? $"<fid:mobile>{SecurityElement.Escape(Mobile)}</fid:mobile>" : "")}
                                <fid:verificationCode>{SecurityElement.Escape(VerificationCode)}</fid:verificationCode>       
                                <fid:newPassword>{SecurityElement.Escape(NewPassword)}</fid:newPassword>        
                            </fid:ChangePasswordByRecoveryRequest>         
                        </soapenv:Body>
                     </soapenv:Envelope>";
            return xml;

        }

        protected override ChangePasswordByRecoveryRP HandleResonde(string responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // With character checking off, a reply that holds characters XML forbids still loads
            // instead of throwing.
            settings.CheckCharacters = false;
            using (StringReader stringReader = new System.IO.StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            var ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            // Matches the response element by local name only. First throws if that element is
            // absent, and a missing or non-numeric answerCode in the service namespace also
            // throws; either error faults the task that Send returned.
            var ChangePasswordByRecovery = (from x in doc.Descendants()
                                            where x.Name.LocalName == "ChangePasswordByRecoveryResponse"
                                            select new ChangePasswordByRecoveryRP()
                                            {
                                                AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                            }).First();

            return ChangePasswordByRecovery;
        }
    }
}
