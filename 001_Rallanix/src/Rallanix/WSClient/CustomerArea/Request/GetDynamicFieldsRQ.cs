/*
 * Fetches dynamic field definitions from the customer-area SOAP service, optionally paged, and
 * maps them into a GetDynamicFieldsRP. Body sends the session plus an optional Pagination block.
 * HandleResonde loads the reply and builds a DynamicField for each dynamicFields element, with its
 * flags, its options in document order and its type. It then reads the first pagination element of
 * the response. Sub-blocks of a field are found at any depth under it, while scalar values must be
 * direct children.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using bravovan;
using bravovan.CustomerArea;
using bravovan.Model;
using Rallanix.WSClient.CustomerArea.Response;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class GetDynamicFieldsRQ : CustomerAreaRQ<GetDynamicFieldsRP>
    {
        /// <summary>
        /// Optional. When it is null, the request sends only the session; otherwise the text from
        /// toXMLString follows the session element.
        /// </summary>
        public Pagination Pagination { get; set; }

        /// <summary>
        /// GetDynamicFields, Este web service permite devolver la lista de campos dinámicos y sus valores
        /// </summary>
        public GetDynamicFieldsRQ() : base() { }

        protected override string Body()
        {
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                        <soapenv:Header/>
                            <soapenv:Body>          
                                <fid:GetDynamicFieldsRequest>   
                                    <fid:session>" + Session + @"</fid:session>
                                    " + (Pagination is null ? "" : Pagination.toXMLString()) + @"
                                </fid:GetDynamicFieldsRequest>                  
                     </soapenv:Body>
                   </soapenv:Envelope>";
        }
        protected override GetDynamicFieldsRP HandleResonde(string responseString)
        {
            XDocument doc;
            using (StringReader sr = new StringReader(responseString))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    doc = XDocument.Load(reader);
                }
            }
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";
            // Here the range variables start at x1, so x1 is the response element, x2 a single
            // field and x3 a block inside that field.
            GetDynamicFieldsRP rp = (from x1 in doc.Descendants()
                                     where x1.Name.LocalName == "GetDynamicFieldsResponse"
                                     select new GetDynamicFieldsRP()
                                     {
                                         AnswerCode = int.Parse(x1.Element(ns + "answerCode").Value),
                                         DynamicFields =
                                         (
                                             from x2 in x1.Descendants(ns + "dynamicFields")
                                             select new Rallanix.WSClient.Model.DynamicField()
                                             {
                                                 // Each dynamicFields element at any depth under the
                                                 // response becomes one DynamicField, and having none
                                                 // gives an empty list. id and campaignID are parsed
                                                 // as long from the field's direct children, so the
                                                 // deeper ids of its options and type are not picked
                                                 // up by these lookups. The field's order goes
                                                 // through short.Parse, so values outside -32768 to
                                                 // 32767 throw OverflowException.
                                                 Id = long.Parse(x2.Element(ns + "id").Value),
                                                 CampaignId = long.Parse(x2.Element(ns + "campaignID").Value),
                                                 Name = x2.Element(ns + "name").Value,
                                                 Flags =
                                                 (
                                                     from x3 in x2.Descendants()
                                                     where x3.Name.LocalName == "flags"
                                                     select new Rallanix.WSClient.Model.Flags()
                                                     {
                                                         // The first element named flags under the field is
                                                         // the outer flags block. This holds because
                                                         // Descendants yields elements in document order and
                                                         // the block comes before the flags child inside it;
                                                         // that inner child holds the integer read into
                                                         // FlagsID. The four booleans are true only for the
                                                         // exact text "true".
                                                         FlagsID = int.Parse(x3.Element(ns + "flags").Value),
                                                         IsEnabled = x3.Element(ns + "isEnabled").Value == "true" ? true : false,
                                                         IsMandatory = x3.Element(ns + "isMandatory").Value == "true" ? true : false,
                                                         IsVisible = x3.Element(ns + "isVisible").Value == "true" ? true : false,
                                                         ChargePoints = x3.Element(ns + "chargePoints").Value == "true" ? true : false
                                                     }
                                                 ).First(),
                                                 Order = short.Parse(x2.Element(ns + "order").Value),
                                                 Options =
                                                 (
                                                     from x3 in x2.Descendants(ns + "options")
                                                     select new Rallanix.WSClient.Model.Option()
                                                     {
                                                         // Options are collected from every options element
                                                         // under the field, in document order, and a field
                                                         // without options gets an empty list. Each option
                                                         // needs id, value and useDefaultValue, and only
                                                         // "true" sets UseDefaultValue.
                                                         Id = long.Parse(x3.Element(ns + "id").Value),
                                                         Value = x3.Element(ns + "value").Value,
                                                         UseDefaultValue = x3.Element(ns + "useDefaultValue").Value == "true" ? true : false
                                                     }
                                                 ).ToList(),
                                                 Representation = int.Parse(x2.Element(ns + "representation").Value),
                                                 Type =
                                                 (
                                                     from x3 in x2.Descendants()
                                                     where x3.Name.LocalName == "type"
                                                     select new Rallanix.WSClient.Model.Type()
                                                     {
                                                         // The field's type is the first element named type
                                                         // below it, and it must exist or First throws
                                                         // InvalidOperationException. DataType goes through
                                                         // short.Parse, so text outside -32768 to 32767
                                                         // throws OverflowException, while Length uses
                                                         // int.Parse.
                                                         Id = long.Parse(x3.Element(ns + "id").Value),
                                                         DataType = short.Parse(x3.Element(ns + "dataType").Value),
                                                         Length = int.Parse(x3.Element(ns + "length").Value)
                                                     }
                                                 ).First()
                                             }
                                         ).ToList(),
                                         Pagination =
                                         (
                                             from x2 in x1.Descendants()
                                             where x2.Name.LocalName == "pagination"
                                             select new Pagination()
                                             {
                                                 // A pagination element must appear somewhere under
                                                 // the response even when no Pagination was sent, or
                                                 // First throws InvalidOperationException. InitLimit
                                                 // is matched with a capital I.
                                                 InitLimit = int.Parse(x2.Element(ns + "InitLimit").Value),
                                                 RowCount = int.Parse(x2.Element(ns + "rowCount").Value),
                                                 RecordsTotal = int.Parse(x2.Element(ns + "recordsTotal").Value),
                                                 ActualPage = int.Parse(x2.Element(ns + "actualPage").Value),
                                                 TotalPages = int.Parse(x2.Element(ns + "totalPages").Value)
                                             }
                                         ).First()
                                     }).First();

            // rp is never null here, because First throws instead of returning null when the
            // response element is missing.
            return rp;
        }
    }
}
