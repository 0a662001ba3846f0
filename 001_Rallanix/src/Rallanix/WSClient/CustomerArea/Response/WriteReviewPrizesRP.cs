/*
 * Result of the write-review-prizes call. It adds no members.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class WriteReviewPrizesRP : bravovan.Response
    {
        public WriteReviewPrizesRP() : base(true)
        {
        }
    }
}
