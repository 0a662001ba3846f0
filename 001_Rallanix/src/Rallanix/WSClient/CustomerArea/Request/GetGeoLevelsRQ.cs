/*
 * Builds a SOAP GetGeoLevelsRequest for one level and parent id with optional paging, and parses
 * the reply into a GetGeoLevelsRP with an answer code, a list of id and name pairs, and paging
 * data. Body uses only the properties and HandleResonde only its argument.
 */
using System.Linq;

namespace Rallanix.WSClient.CustomerArea.Request
{
   public class GetGeoLevelsRQ: bravovan.CustomerArea.CustomerAreaRQ<Rallanix.WSClient.CustomerArea.Response.GetGeoLevelsRP>
   {
      /// <summary>
      /// Always sent, so an unset Level goes out as 0.
      /// </summary>
      public int Level { get; set; }

      /// <summary>
      /// Always sent as well; the default 0 is written as
      /// &lt;fid:fatherId&gt;0&lt;/fid:fatherId&gt;.
      /// </summary>
      public long FatherId { get; set; }

      public bravovan.Model.Pagination Pagination { get; set; }
      
      protected override string Body()
            {
                return $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                           <soapenv:Header/>
                           <soapenv:Body>
                              <fid:GetGeoLevelsRequest>
                                 <fid:session>{Session}</fid:session>
                                 <fid:level>{Level}</fid:level>
                                 <fid:fatherId>{FatherId}</fid:fatherId>
                                 {(Pagination != null ? Pagination.toXMLString() : "")}
                              </fid:GetGeoLevelsRequest>
                           </soapenv:Body>
                        </soapenv:Envelope>";
        }
        protected override Rallanix.WSClient.CustomerArea.Response.GetGeoLevelsRP HandleResonde(string responseString)
        {
            System.Xml.Linq.XDocument xDoc;
            // CheckCharacters off lets characters outside the XML legal range load without error.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { CheckCharacters = false };
            using (var stringReader = new System.IO.StringReader(responseString))
            using (var xmlReader = System.Xml.XmlReader.Create(stringReader, settings))
            {
                xDoc = System.Xml.Linq.XDocument.Load(xmlReader);
            }

            // Expanded-name prefix: ns + "name" selects element name in the customer area
            // namespace.
            var ns = $"{{{ bravovan.Settings.CUSTOMER_AREA_NS }}}";

            // Every geoLevel element at any depth below the response becomes a GeoLevel, so a
            // reply without any gives an empty list, not null. First throws
            // InvalidOperationException when the response element or its pagination element is
            // absent, and a missing required child throws NullReferenceException on .Value.
            return  xDoc.Descendants()
                .Where(x => x.Name.LocalName == "GetGeoLevelsResponse")
                .Select(x => new Rallanix.WSClient.CustomerArea.Response.GetGeoLevelsRP {
                    AnswerCode =  int.Parse(x.Element(ns + "answerCode").Value),
                    GeoLevelList = x.Descendants(ns + "geoLevel")
                    .Select(x1 => new Rallanix.WSClient.Model.GeoLevel {
                        Id = long.Parse(x1.Element(ns + "id").Value),
                        Name = x1.Element(ns + "name").Value,
                    }).ToList(),
                    Pagination = x.Descendants()
                .Where(x1 => x1.Name.LocalName == "pagination")
                .Select(x1 => new bravovan.Model.Pagination{
                    InitLimit = int.Parse(x1.Element(ns + "InitLimit").Value),
                    RowCount = int.Parse(x1.Element(ns + "rowCount").Value),
                    RecordsTotal = int.Parse(x1.Element(ns + "recordsTotal").Value),
                    ActualPage = int.Parse(x1.Element(ns + "actualPage").Value),
                    TotalPages = int.Parse(x1.Element(ns + "totalPages").Value),
                }).First()
                }).First();
        }
    }
}
