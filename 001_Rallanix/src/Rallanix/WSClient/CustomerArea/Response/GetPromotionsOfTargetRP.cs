/*
 * Response object that holds the promotions returned for a target. The list starts null.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetPromotionsOfTargetRP : bravovan.Response
    {
        public List<Promotion> Promotions { get; set; }

        public GetPromotionsOfTargetRP() : base(true)
        {
        }
    }
}
