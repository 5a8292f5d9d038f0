/*
 * A thread-safe dictionary that reports its changes: adding, replacing and clearing entries raise
 * CollectionChanged and PropertyChanged for Count. The entries are kept in a ConcurrentDictionary,
 * so reading, writing and enumerating from several threads is safe; the events are raised on the
 * thread that made the change.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SiMon_Classes
{
    public class clsObservableConcurrentDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged where TKey : notnull
    {
        private readonly ConcurrentDictionary<TKey, TValue> _Dictionary = new ConcurrentDictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => _Dictionary.Count;

        /// <summary>
        /// Setting a key adds the entry or replaces the value stored under it.
        /// </summary>
        public TValue this[TKey key]
        {
            get => _Dictionary[key];
            set
            {
                bool replaced = false;
                TValue oldValue = default;
                _Dictionary.AddOrUpdate(key, k =>
                {
                    replaced = false;
                    return value;
                }, (k, existing) =>
                {
                    replaced = true;
                    oldValue = existing;
                    return value;
                });

                if (replaced)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
                }
                else
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
                    OnPropertyChanged(nameof(Count));
                }
            }
        }

        /// <summary>
        /// Adds the entry unless the key is already present.
        /// </summary>
        /// <returns>True if the entry was added, false if the key was already present.</returns>
        public bool TryAdd(TKey key, TValue value)
        {
            if (!_Dictionary.TryAdd(key, value)) return false;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            OnPropertyChanged(nameof(Count));
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _Dictionary.TryGetValue(key, out value);
        }

        public void Clear()
        {
            _Dictionary.Clear();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(nameof(Count));
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
