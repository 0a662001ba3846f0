/*
 * An empty class with only a parameterless constructor; it has no base type and holds no state.
 */
using Rallanix.Common;
using Rallanix.Resx;

namespace Rallanix.Model.Entry
{
    public class CardEntry
    {
        public CardEntry() { }
    }
}
