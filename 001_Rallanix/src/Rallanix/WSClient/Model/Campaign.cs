/*
 * Plain data holder for one loyalty campaign: its ids, display text, logo location, tags for
 * points and credits, counts for movements, expiration days and prizes, and settings for customer
 * fields.
 */
using System;

namespace Rallanix.WSClient.Model
{
    public class Campaign
    {
        public Campaign()
        {
        }

		public long Id { get; set; }
		public int Code { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string DirLogo { get; set; }
        public String PathImageAbsolute { get; set; }
		public string PointsTag { get; set; }
		public string CreditsTag { get; set; }
		public int AmountLastMovement { get; set; }
        public Int32 AmountDaysExpiration { get; set; }
		public Int32 AmountPrizes { get; set; }

        /// <summary>
        /// Unlike every other member here, this is a public field rather than an auto-property.
        /// </summary>
        public CompleteCustomerFields CompleteCustomerFields;
    }


}
