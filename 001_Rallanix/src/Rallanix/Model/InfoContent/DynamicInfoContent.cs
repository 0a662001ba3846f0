/*
 * Fetches one static content item from the CMS service and returns the service envelope as an
 * InfoContent, whose response holds the content's id, type, status and body.
 */
using System.Net.Mime;
using Rallanix.Configuration;
using Rallanix.Rest;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rallanix.Model.InfoContent
{
    public class DynamicInfoContent
    {
        public DynamicInfoContent() { }
        /// <summary>
        /// Sends contentId under the key staticContentId to the StaticContent resource of the
        /// configured CMS base. Whatever HttpHelper returns is passed back without checking code.
        /// </summary>
        public static async Task<InfoContent> SearchInfoContent(string contentId)
        {
            HttpHelper<InfoContent> service = new HttpHelper<InfoContent>();
            var response = await service.GetRestServiceDataAsync(Configuration.Configuration.Instance.CMS, "StaticContent", new Dictionary<string, string>() { { "staticContentId", contentId } });
            return response;
        }
    }

    public class InfoContent
    {
        public string code { get; set; }
        public string message { get; set; }
        public Content response { get; set; }

        public class Content
        {
            public string StaticContentId { get; set; }
            public string StaticContentType { get; set; }
            public string StaticContentStatus { get; set; }
            public string StaticContentBody { get; set; }
        }
    }
}
