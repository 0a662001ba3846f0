/*
 * Adds every item of a sequence to any collection, one Add at a time, and returns that same
 * collection.
 */
using System.Collections.Generic;

namespace Rallanix.Extensions
{
    public static class ListExtension
    {
        public static ICollection<T> AddRange<T>(this ICollection<T> source, IEnumerable<T> addSource)
        {
            foreach (T i in addSource)
            {
                source.Add(i);
            }

            return source;
        }
    }
}
