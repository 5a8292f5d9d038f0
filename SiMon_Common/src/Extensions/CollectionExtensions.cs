/*
 * Bulk changes on collections that have no AddRange of their own, such as ObservableCollection,
 * and on dictionaries, plus adding activity lines to a log collection.
 */
using SiMon_Classes;

namespace SiMon_Common.Extensions;

public static class CollectionExtensions
{
    /// <summary>
    /// Adds the items one by one, so an observable collection raises one change per item.
    /// </summary>
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }

    /// <summary>
    /// Adds the pairs to the dictionary. An existing key gets the new value when overwriteExisting
    /// is true and keeps its value otherwise.
    /// </summary>
    public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
        IEnumerable<KeyValuePair<TKey, TValue>> items,
        bool overwriteExisting)
    {
        foreach (var (key, value) in items)
        {
            if (overwriteExisting)
            {
                dictionary[key] = value;
            }
            else if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
            }
        }
    }

    /// <summary>
    /// Clears the collection and fills it with the given items.
    /// </summary>
    public static void ReplaceContent<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        collection.Clear();
        collection.AddRange(items);
    }

    /// <summary>
    /// Adds a log line; a missing timestamp means now.
    /// </summary>
    public static void Add(this ICollection<clsDateString> collection, string message, MessagePriority priority, DateTime? timestamp = null)
    {
        collection.Add(new clsDateString(message, timestamp, priority));
    }
}
