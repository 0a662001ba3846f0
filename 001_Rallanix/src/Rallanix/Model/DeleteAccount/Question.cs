/*
 * Pairs a question's number and id with the BaseEntry used for it.
 */
using Rallanix.Model.Entry;

namespace Rallanix.Model.DeleteAccount
{
    public class Question
    {
        public short Number { get; set; }
        public long Id { get; set; }
        public BaseEntry Entry { get; set; }
    }
}
