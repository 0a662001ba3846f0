/*
 * Asks the service to generate a password recovery code for an email or mobile number and a device
 * type, then reads back only the answer code. Body is built when the inherited Send runs, and
 * HandleResonde is reached only when the raw reply contains "answerCode>0".
 */
using bravovan.CustomerArea.Response;
using Rallanix.WSClient.Model.Enum;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

namespace bravovan.CustomerArea.Request
{
    public class GenerateRecoveryCodeRQ : CustomerAreaRQ<GenerateRecoveryCodeRP>
    {
        public String Email { get; set; }
        public String Mobile { get; set; }
        public DeviceType DeviceType { get; set; }
        public GenerateRecoveryCodeRQ()
        {
        }

        protected override string Body()
        {
            // Email and Mobile are skipped when null or empty, so either one can be sent alone;
            // both are XML-escaped. DeviceType is sent as its underlying integer, so a member with
            // value 2 produces <fid:deviceType>2</fid:deviceType>.
            string xml = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                            <soapenv:Header/> 
                            <soapenv:Body>  
                                <fid:GenerateRecoveryCodeRequest>   
                                    <fid:session>{Session}</fid:session>    
                                    {(Email != null && Email != "" ? "<fid:email>" + SecurityElement.Escape(Email) + "</fid:email>" : "")}
                                    {(Mobile != null && Mobile != "" ? "<fid:mobile>" + SecurityElement.Escape(Mobile) + "</fid:mobile>" : "")}
                                    <fid:deviceType>{(int)DeviceType}</fid:deviceType>
                                </fid:GenerateRecoveryCodeRequest>       
                            </soapenv:Body>
                        </soapenv:Envelope>";
            return xml;
        }

        protected override GenerateRecoveryCodeRP HandleResonde(string responseString)
        {
            XDocument doc;
            XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // Character checking is off, so a reply that holds characters XML disallows still
            // loads.
            settings.CheckCharacters = false;
            using (StringReader stringReader = new System.IO.StringReader(responseString))
            {
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            var ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            // First throws when no GenerateRecoveryCodeResponse element exists, and int.Parse
            // throws on a missing or non-numeric answerCode; either error faults the task returned
            // by Send.
            var GenerateRecoveryCode = (from x in doc.Descendants()
                                        where x.Name.LocalName == "GenerateRecoveryCodeResponse"
                                        select new GenerateRecoveryCodeRP()
                                        {
                                            AnswerCode = int.Parse(x.Element(ns + "answerCode").Value),
                                        }).First();

            return GenerateRecoveryCode;
        }
    }
}
