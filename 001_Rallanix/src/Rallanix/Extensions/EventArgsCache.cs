/*
 * Keeps shared event-argument instances for a Count change, an "Item[]" indexer change and a
 * collection Reset, so notifications can reuse them instead of allocating.
 */
using System.ComponentModel;
using System.Collections.Specialized;

namespace Rallanix.Extensions
{
    internal static class EventArgsCache
    {
        internal static readonly PropertyChangedEventArgs CountPropertyChanged = new PropertyChangedEventArgs("Count");
        internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new PropertyChangedEventArgs("Item[]");
        internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }
}
