/*
 * Result of the poll-answer call. AnswerPollRQ fills in only the inherited AnswerCode.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class AnswerPollRP : bravovan.Response
    {
        public AnswerPollRP() : base(true)
        {
        }
    }
}
