/*
 * Result of an offline card sale, holding the points charged and a count.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class OfflineSaleByCardRP : bravovan.Response
    {
        /// <summary>
        /// Points values are doubles, while PointsChargedCount is an int.
        /// </summary>
        public double Customer_PointsCharged { get; set; }
        public int PointsChargedCount { get; set; }
        public double Movement_ChargedPoints { get; set; }

        public OfflineSaleByCardRP() : base(true)
        {
        }
    }
}
