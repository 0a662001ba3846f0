/*
 * Reply carrying a Session string; it is constructed with Success set to true.
 */
using System;

namespace bravovan.CustomerArea.Response
{
    public class SynchroRP : bravovan.Response
    {
        public String Session { get; set; }
        public SynchroRP() : base(true)
        {
        }
    }
}
