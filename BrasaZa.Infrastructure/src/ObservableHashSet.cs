/*
 * Wraps a HashSet so that WPF bindings learn of changes. Add and Clear change the set first and
 * then call OnChanged, which raises CollectionChanged and then a Count property change. A
 * duplicate add changes nothing and raises nothing. There is no removal, so the only notifications
 * are an Add carrying the one item, or a Reset.
 */
namespace BrasaZa.Infrastructure
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// A set that reports additions and clearing to bindings.
    /// </summary>
    public class ObservableHashSet<T> : IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly HashSet<T> _set = new HashSet<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => _set.Count;

        /// <summary>
        /// Returns false, reporting nothing, when the item is already in the set.
        /// </summary>
        public bool Add(T item)
        {
            if (!_set.Add(item))
            {
                return false;
            }
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            return true;
        }

        public void Clear()
        {
            _set.Clear();
            // Reset is raised even when the set was already empty, because Count is not checked
            // first.
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<T> GetEnumerator() => _set.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        }
    }
}
