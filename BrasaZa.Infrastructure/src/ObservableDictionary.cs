/*
 * Wraps a private dictionary, exposing lookup, enumeration, Add and Clear. Every change goes
 * through OnChanged, which raises CollectionChanged and then a Count change, so bindings to both
 * the items and the count update.
 */
namespace BrasaZa.Infrastructure
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// A dictionary that reports additions and clearing to bindings.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => _dictionary.Count;

        /// <summary>
        /// A live view: it follows later additions and clearing.
        /// </summary>
        public IEnumerable<TValue> Values => _dictionary.Values;

        public bool TryGetValue(TKey key, out TValue value) => _dictionary.TryGetValue(key, out value);

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here before any event is raised, so a failed add sends no
            // notification.
            _dictionary.Add(key, value);
            // The reported item is a key-value pair, the same shape that enumeration yields.
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Clear()
        {
            _dictionary.Clear();
            // Reports a Reset rather than the removed items. It is raised even when the dictionary
            // was already empty.
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        }
    }
}
