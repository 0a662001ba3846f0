/*
 * Holds one message's subject, body, promotion and news ids, a short status code and a sending
 * date, with no logic.
 */
using System;

namespace Rallanix.WSClient.Model
{
    public class MessageSend
    {
        public long Id { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public long PromotionId { get; set; }
        public long NewId { get; set; }
        public short Status { get; set; }
        public DateTime SendingDate { get; set; }
    }
}
