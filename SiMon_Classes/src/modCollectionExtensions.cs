/*
 * Sequence helpers: a null-or-empty test for any sequence, and a pairing of each element with its
 * zero-based position.
 */
using System.Collections.Generic;
using System.Linq;

namespace SiMon_Classes
{
    public static class modCollectionExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> itemCollection)
        {
            if (itemCollection == null)
                return true;

            // Collections answer through Count without enumerating. Other sequences fall back to
            // Any(), which starts an enumeration and so runs a deferred query once.
            if (itemCollection is ICollection<T>)
            {
                var itemCollectionValue = itemCollection as ICollection<T>;
                return itemCollectionValue.Count == 0;
            }

            return !itemCollection.Any();
        }

        public static IEnumerable<(T Value, int Index)> SelectWithIndex<T>(IEnumerable<T> source)
        {
            // Deferred, and the index counts from 0 in the order the source yields elements.
            return source.Select((value, index) => (value, index));
        }
    }
}
