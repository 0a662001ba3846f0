/*
 * Mutable data holder for one customer's card: the owner's identity and contact data, point and
 * credit counters, status, card codes, and the campaign and category the card belongs to.
 */
using System;

namespace Rallanix.WSClient.Model
{
    public class Card
    {
        public Card()
        {
        }

        public long     CustomerID           { get; set; }

        public String   Name                 { get; set; }
        public String   MobileContactData    { get; set; }
        public String   MailContactData      { get; set; }
        public String   Password             { get; set; }

        /// <summary>
        /// Points are doubles and credits are ints, so points can carry fractions and credits
        /// cannot.
        /// </summary>
        public double   PointsCharged        { get; set; }
        public double   PointsUsed           { get; set; }
        public int      CreditsCharged       { get; set; }
        public int      CreditsUsed          { get; set; }
        public short    Status               { get; set; }

        public String   UserName             { get; set; }
        public String   Surname              { get; set; }
        public String   FidelyCode           { get; set; }
        public String   CardNumber           { get; set; }

        /// <summary>
        /// Totals are stored as they are given; nothing in this class computes them from the
        /// charged and used counters.
        /// </summary>
        public double   TotalPoints          { get; set; }
        public int      TotalCredits         { get; set; }
        public int      Money4PointsCharged  { get; set; }

        public String   CategoryName         { get; set; }
        public String   CampaignName         { get; set; }
        public long     CampaignID           { get; set; }

    }
}
