/*
 * Redemption record with date, time and remaining-balance labels.
 */
using Rallanix.Configuration;
using System;
using System.Globalization;

namespace Rallanix.Model.Transactions
{
    public class RedeemPrize
    {
        public int Points { get; set; }

        public DateTime Date { get; set; }

        public int RedeemedPoints { get; set; }

        /// <summary>
        /// Both labels build the culture named in Configuration on each read; an unknown name
        /// throws CultureNotFoundException. The time is 24-hour with an HRS suffix.
        /// </summary>
        public string DateLabel { get => Date.ToString("dd-MMM-yyyy", new CultureInfo(Configuration.Configuration.Instance.CultureInfo)); }

        public string HourLabel { get => $"{ Date.ToString("HH:mm:ss", new CultureInfo(Configuration.Configuration.Instance.CultureInfo)) } HRS"; }

        public string PointsLabel
        {
            get
            {
                // Shows RedeemedPoints, not Points, on a second line.
                var points = $"Te quedas con:\n{ RedeemedPoints } puntos";
                return points;
            }
        }
    }
}
