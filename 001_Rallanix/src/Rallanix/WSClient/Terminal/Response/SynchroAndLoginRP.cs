/*
 * Login reply whose SessionID TerminalRQ.Send copies onto a request before retrying it after
 * answer code 998.
 */
using Rallanix.WSClient.Model;
using System;

namespace Rallanix.WSClient.Terminal.Response
{
    public class SynchroAndLoginRP : bravovan.Response
    {
        public String SessionID { get; set; }
        public Model.Operator Operator { get; set; }
        public SynchroAndLoginRP() : base(true)
        {
        }
    }
}
