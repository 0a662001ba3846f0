/*
 * Data object for one news item, holding its title, texts, image and dates, plus a seen flag and
 * count.
 */
using System;

namespace Rallanix.WSClient.Model
{
    public class News
    {
        public long Id { get; set; }

        public string Title { get; set; }
        public string SummaryText { get; set; }
        public string FullText { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// These DateTime values are not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime IssuedDate { get; set; }
        public DateTime ViewDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public bool Seen { get; set; }
        public int SeenCount { get; set; }
    }
}
