/*
 * Response object that holds a list of prize categories. The list is null until assigned.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetPrizesCategoriesRP : bravovan.Response
    {
        public List<PrizeCategory> CategoryList { get; set; }

        public GetPrizesCategoriesRP() : base(true)
        {
        }
    }
}
