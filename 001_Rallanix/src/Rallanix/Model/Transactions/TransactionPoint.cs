/*
 * Point transaction line with flags and labels for a history list.
 */
using System;
using System.Globalization;
namespace Rallanix.Model.Transactions
{
    public class TransactionPoint
    {
        #region Properties
        public String Description { get; set; }

        public int PointCharge { get; set; }

        public int ChargedPoints { get; set; }

        public DateTime Date { get; set; }
        #endregion properties
        public TransactionPoint()
        {

        }

        #region BindableProperties

        /// <summary>
        /// The two flags are independent: a line with PointCharge 0 and ChargedPoints 50 shows only
        /// the charged points.
        /// </summary>
        public bool ShowPointCharger { get => PointCharge > 0; }

        public bool ShowChargedPoints { get => ChargedPoints > 0; }

        /// <summary>
        /// Date and time use the culture named in Configuration, built anew on each read; the time
        /// is 24-hour with an HRS suffix.
        /// </summary>
        public string DateLabel { get => Date.ToString("dd-MMM-yyyy", new CultureInfo(Configuration.Configuration.Instance.CultureInfo)); }

        public string HourLabel { get => $"{ Date.ToString("HH:mm:ss", new CultureInfo(Configuration.Configuration.Instance.CultureInfo)) } HRS"; }

        /// <summary>
        /// Upper-cases with the current culture. Description must not be null, or this throws.
        /// </summary>
        public string DescriptionLabel { get => Description.ToUpper(); }

        #endregion BindableProperties
    }
}
