/*
 * Sends a session-only SOAP request to the customer area and turns the reply into a GetCustomerRP
 * holding one fully populated Customer. Body wraps Session in an envelope whose fid prefix is
 * bound to Settings.CUSTOMER_AREA_NS. HandleResonde loads the reply text into an XDocument, finds
 * the response element by local name alone, and reads every field through names qualified with
 * that same namespace. Several of those lookups throw rather than fall back when an element is
 * missing.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using bravovan.CustomerArea.Response;
using System.Linq;
using Rallanix;
using Rallanix.Common;
using System.Xml.Linq;
using bravovan.Model;


namespace bravovan.CustomerArea.Request
{
    public class GetCustomerRQ : CustomerAreaRQ<GetCustomerRP>
    {
        public GetCustomerRQ()
        {

        }

        //Soap Body
        protected override string Body()
        {
            // Session is concatenated straight into the fid:session element. Both the fid prefix
            // and the reply parser depend on Settings.CUSTOMER_AREA_NS, so changing that setting
            // changes the request and the parsing together.
            return @"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='" + Settings.CUSTOMER_AREA_NS + @"'>
                            <soapenv:Header/>
                                <soapenv:Body>  
                                    <fid:GetCustomerRequest>
                                        <fid:session>" + Session + @"</fid:session>
                                    </fid:GetCustomerRequest>     
                                </soapenv:Body>
                            </soapenv:Envelope>";
        }

        //Al recibir la respuesta la parseamos a un GetCustomerRP
        protected override GetCustomerRP HandleResonde(string responseString)
        {
            // xmlDoc is assigned inside the nested usings, so both readers are disposed before the
            // query below runs over the tree that XDocument.Load has already fully built.
            XDocument xmlDoc;
            //Creamos un documento XML a partir de la respuesta
            var sr = new XmlReaderSettings { CheckCharacters = false };
            // The settings above turn off character checking, so characters outside the XML
            // character range in the reply do not make the load throw.
            using (StringReader textReader = new StringReader(responseString))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, sr))
                {
                    xmlDoc = XDocument.Load(xmlReader);
                }
            }

            //variable auxiliar para acceder al xml 
            string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";

            // The response element is matched by LocalName only, so any prefix or namespace on it
            // is accepted, but its children are read with ns. For example, ns + "answerCode"
            // becomes an XName in the customer-area namespace, and an answerCode element in any
            // other namespace would not match. First() throws InvalidOperationException when no
            // GetCustomerResponse exists, and a missing answerCode passes null to Int32.Parse,
            // which throws.
            return xmlDoc.Descendants().Where(x => x.Name.LocalName == "GetCustomerResponse")
                .Select(x => new GetCustomerRP
                {
                    AnswerCode = Int32.Parse(x.Element(ns + "answerCode")?.Value),
                    Customer = x.Elements().Where(x1 => x1.Name.LocalName == "customer")
                    .Select(x1 =>
                    {
                        // Only direct children named customer are considered, whatever their
                        // namespace, and the final First() keeps the first one, so a reply with no
                        // customer throws. A missing status throws from Int16.Parse.
                        // TotalExchangedPrizes becomes 0 only when the element is absent; an empty
                        // one still fails Int32.Parse.
                        var q = new Customer
                        {
                            Id = Utilities.SaveInt64(x1.Element(ns + "id")?.Value),
                            Card = x1.Element(ns + "card")?.Value,
                            Status = Int16.Parse(x1.Element(ns + "status")?.Value),
                            FidelyCode = x1.Element(ns + "fidelyCode")?.Value,
                            TotalExchangedPrizes = x1.Elements(ns + "totalExchangedPrizes").Any() ? Int32.Parse(x1.Element(ns + "totalExchangedPrizes")?.Value) : 0,
                            IdentityCard = x1.Element(ns + "identityCard")?.Value,
                            Category = x1.Element(ns + "category")?.Value,
                            Name = x1.Element(ns + "name")?.Value,
                            Surname = x1.Element(ns + "surname")?.Value,
                            Gender = x1.Element(ns + "gender")?.Value,
                        };

                        // Birthdate stays null when the element is missing or empty, so
                        // <birthdate/> never reaches ParseDate. Expiration just below has no such
                        // guard and hands ParseDate whatever it finds, including null.
                        q.Birthdate = !String.IsNullOrEmpty(x1.Element(ns + "birthdate")?.Value) ? (DateTime?)Utilities.ParseDate(x1.Element(ns + "birthdate").Value) : null;
                        q.Notes = x1.Element(ns + "notes")?.Value;
                        q.UserName = x1.Element(ns + "userName")?.Value;
                        q.Expiration = Utilities.ParseDate(x1.Element(ns + "expiration")?.Value);
                        // Privacy is searched at any depth under the customer and the first match
                        // is used, so a customer without a privacy element throws here. Each flag
                        // is true only for the exact text "true": "True", "1" or a missing child
                        // all give false.
                        q.Privacy = x1.Descendants().Where(x2 => x2.Name.LocalName == "privacy")
                        .Select(x2 => new Rallanix.WSClient.Model.CustomerLoginPrivacy
                        {
                            UsedByGral = x2.Element(ns + "usedByGral")?.Value == "true",
                            UsedByOthers = x2.Element(ns + "usedByOthers")?.Value == "true",
                            UsedForPromotions = x2.Element(ns + "usedForPromotions")?.Value == "true",
                            UsedForStatistics = x2.Element(ns + "usedForStatistics")?.Value == "true"
                        }).First();

                        // CardType goes through Int32.Parse, so a missing or empty cardType
                        // element throws. The fields that follow use the Utilities helpers
                        // instead.
                        q.CardType = Int32.Parse(x1.Element(ns + "cardType")?.Value);
                        q.LanguageId = Utilities.SaveInt64(x1.Element(ns + "languageId")?.Value);
                        q.PointsCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsCharged")?.Value);
                        q.PointsChargedCount = Utilities.ConvertDouble(x1.Element(ns + "pointsChargedCount")?.Value);
                        q.PointsUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsUsed")?.Value);
                        q.PointsUsedCount = Utilities.ConvertDouble(x1.Element(ns + "pointsUsedCount")?.Value);
                        q.PointsStatusCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsStatusCharged")?.Value);
                        q.PointsMLMCharged = Utilities.ConvertDouble(x1.Element(ns + "pointsMLMCharged")?.Value);
                        q.PointsStatusUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsStatusUsed")?.Value);
                        q.PointsMLMUsed = Utilities.ConvertDouble(x1.Element(ns + "pointsMLMUsed")?.Value);
                        q.CreditsCharged = Utilities.ConvertDouble(x1.Element(ns + "creditsCharged")?.Value);
                        q.CreditsUsed = Utilities.ConvertDouble(x1.Element(ns + "creditsUsed")?.Value);
                        q.CreditsGiftCharged = Utilities.ConvertDouble(x1.Element(ns + "creditsGiftCharged")?.Value);
                        q.MailContactData = x1.Element(ns + "mailContactData")?.Value;
                        q.MobileContactData = x1.Element(ns + "mobileContactData")?.Value;
                        q.TelephoneContactData = x1.Element(ns + "telephoneContactData")?.Value;
                        q.FaxContactData = x1.Element(ns + "faxContactData")?.Value;
                        q.Address = x1.Element(ns + "address")?.Value;
                        q.AddressNumber = x1.Element(ns + "addressNumber")?.Value;
                        q.AddressPrefix = x1.Element(ns + "addressPrefix")?.Value;
                        q.Zip = x1.Element(ns + "zip")?.Value;
                        q.GeoLat = Utilities.ConvertDouble(x1.Element(ns + "geo_lat")?.Value);
                        q.GeoLong = Utilities.ConvertDouble(x1.Element(ns + "geo_long")?.Value);

                        q.Country = Utilities.SaveInt64(x1.Element(ns + "country")?.Value);
                        q.GeoLevel1 = Utilities.SaveInt64(x1.Element(ns + "geoLevel1")?.Value);
                        q.GeoLevel2 = Utilities.SaveInt64(x1.Element(ns + "geoLevel2")?.Value);
                        q.GeoLevel3 = Utilities.SaveInt64(x1.Element(ns + "geoLevel3")?.Value);
                        q.GeoLevel4 = Utilities.SaveInt64(x1.Element(ns + "geoLevel4")?.Value);
                        q.GeoLevel5 = Utilities.SaveInt64(x1.Element(ns + "geoLevel5")?.Value);

                        q.Balance_points = Utilities.ConvertDouble(x1.Element(ns + "balance_points")?.Value);
                        q.Balance_credits = Utilities.ConvertDouble(x1.Element(ns + "balance_credits")?.Value);
                        // Balance_status_points is filled from balance_status_points.
                        q.Balance_status_points = Utilities.ConvertDouble(x1.Element(ns + "balance_status_points")?.Value);

                        q.PointsToExpire = Utilities.ConvertDouble(x1.Element(ns + "pointsToExpire")?.Value);
                        q.ExpiredPoints = Utilities.ConvertDouble(x1.Element(ns + "expiredPoints")?.Value);
                        q.TotalManualDischargedPoints = Utilities.ConvertDouble(x1.Element(ns + "totalManualDischargedPoints")?.Value);
                        q.TotalDischargedPointsInSale = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInSale")?.Value);
                        q.TotalDischargedPointsInExchanged = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInExchanged")?.Value);
                        q.TotalDischargedPointsInTransfer = Utilities.ConvertDouble(x1.Element(ns + "totalDischargedPointsInTransfer")?.Value);

                        // Dynamic fields are gathered from any depth under the customer, so a
                        // customer with none gets an empty list rather than an exception.
                        q.DynamicFields = x1.Descendants().Where(x2 => x2.Name.LocalName == "customerDynamicFields")
                       .Select(x2 => new Rallanix.WSClient.Model.PersonalInfoDynamicField
                        {
                            Id = Utilities.SaveInt64(x2.Element(ns + "id")?.Value),
                            Value = x2.Element(ns + "value")?.Value
                        }).ToList();

                        // The built customer goes back to the outer projection, where it is paired
                        // with the response's answer code to form the single GetCustomerRP.
                        return q;
                    }).First()
                    }).First();

        }
    }
}
