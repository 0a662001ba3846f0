/*
 * Result of the prize-exchange call. ExchangePrizesRQ sets only the inherited AnswerCode.
 */
namespace Rallanix.WSClient.CustomerArea.Response
{
    public class ExchangePrizesRP : bravovan.Response
    {
        public ExchangePrizesRP() : base(true)
        {
        }
    }
}
