/*
 * Data holder for one prize review: prize and catalog ids, prize code, text, integer star rating
 * and write time; it has no logic.
 */
using System;

namespace Rallanix.Model
{
    public class ReviewPrize
    {
        public long PrizeId { get; set; }
        public long CatalogId { get; set; }
        public string PrizeCode { get; set; }
        public string Review { get; set; }
        public int StarRate { get; set; }
        public DateTime DateWriteReview { get; set; }


        public ReviewPrize()
        {
        }
    }

}
