/*
 * Reply holding a list of News items; it is constructed with Success set to true.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GetNewsRP : bravovan.Response
    {
        public List<News> News { get; set; }
        public GetNewsRP() : base(true)
        {
        }
    }
}
