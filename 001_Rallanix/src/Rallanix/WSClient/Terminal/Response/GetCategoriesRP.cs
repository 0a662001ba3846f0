/*
 * Result of GetCategoriesRQ.HandleResonde, holding the category list parsed from the terminal's
 * reply.
 */
using Rallanix.WSClient.Model;
using System.Collections.Generic;

namespace Rallanix.WSClient.Terminal.Response
{
    public class GetCategoriesRP : bravovan.Response
    {
        public List<Category> CategoryList { get; set; }
        public GetCategoriesRP() : base(true)
        {
        }
    }
}
