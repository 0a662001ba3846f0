using System;

namespace Rallanix.Common
{
    /// <summary>
    /// App-wide events.
    /// </summary>
    public static class Events
    {
        /// <summary>
        /// A product row of the seller's ticket was removed; the argument is the row's id.
        /// </summary>
        public static event EventHandler<string> ProductRecordRemove;
    }
}
