/*
 * A one-to-one map that can be looked up from either side. Each Key1 and each Key2 occurs at most
 * once; the pairs are enumerated as tuples in the order they were added.
 */
using System.Collections;

namespace SiMon_Common.DataStructures;

public class BiDictionary<TKey1, TKey2> : IEnumerable<Tuple<TKey1, TKey2>>
    where TKey1 : notnull
    where TKey2 : notnull
{
    private readonly Dictionary<TKey1, TKey2> _ByKey1 = new();
    private readonly Dictionary<TKey2, TKey1> _ByKey2 = new();

    public IEnumerable<TKey1> Key1s => _ByKey1.Keys;

    public IEnumerable<TKey2> Key2s => _ByKey2.Keys;

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> when either key is already present; the map is
    /// then left unchanged.
    /// </summary>
    public void Add(TKey1 key1, TKey2 key2)
    {
        if (_ByKey1.ContainsKey(key1))
            throw new ArgumentException($"An entry with the same first key already exists: {key1}", nameof(key1));
        if (_ByKey2.ContainsKey(key2))
            throw new ArgumentException($"An entry with the same second key already exists: {key2}", nameof(key2));

        _ByKey1.Add(key1, key2);
        _ByKey2.Add(key2, key1);
    }

    public bool TryGetValueByKey1(TKey1 key1, out TKey2 key2) => _ByKey1.TryGetValue(key1, out key2!);

    public bool TryGetValueByKey2(TKey2 key2, out TKey1 key1) => _ByKey2.TryGetValue(key2, out key1!);

    /// <summary>
    /// Removes the pair with this first key; false when there is none.
    /// </summary>
    public bool RemoveByKey1(TKey1 key1)
    {
        if (!_ByKey1.Remove(key1, out var key2))
            return false;

        _ByKey2.Remove(key2);
        return true;
    }

    /// <summary>
    /// Removes the pair with this second key; false when there is none.
    /// </summary>
    public bool RemoveByKey2(TKey2 key2)
    {
        if (!_ByKey2.Remove(key2, out var key1))
            return false;

        _ByKey1.Remove(key1);
        return true;
    }

    /// <summary>
    /// Removes the pair whose second key (the value side) is the given one.
    /// </summary>
    public bool RemoveByValue(TKey2 value) => RemoveByKey2(value);

    public void Clear()
    {
        _ByKey1.Clear();
        _ByKey2.Clear();
    }

    public IEnumerator<Tuple<TKey1, TKey2>> GetEnumerator()
    {
        return _ByKey1.Select(x => Tuple.Create(x.Key, x.Value)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
