/*
 * Reply holding a list of MessageSend entries and a Pagination; it is constructed with Success set
 * to true.
 */
using System.Collections.Generic;
using bravovan.Model;
using Rallanix.WSClient.Model;

namespace bravovan.CustomerArea.Response
{
    public class GetMessageSendPushRP : bravovan.Response
    {
        public List<MessageSend> MessageSendList { get; set; }
        public Pagination Pagination { get; set; }
        public GetMessageSendPushRP() : base(true)
        {
        }
    }
}
