/*
 * Back-office reply that adds only a SessionId string to the base response.
 */
namespace bravovan.BackOffice.Response
{
    public class SynchroRP : bravovan.Response
    {
        public string SessionId { get; set; }
        public SynchroRP() : base(true) {}
    }
}
