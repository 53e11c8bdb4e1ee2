namespace BrasaZa.Infrastructure
{
    using System.Collections.Generic;

    /// <summary>
    /// A dictionary whose indexer creates and stores a new value for a missing key. It is written
    /// to and read from JSON as a plain object.
    /// </summary>
    public class InitDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : new()
    {
        public new TValue this[TKey key]
        {
            get
            {
                if (!TryGetValue(key, out var value))
                {
                    value = new TValue();
                    Add(key, value);
                }
                return value;
            }
            set => base[key] = value;
        }
    }
}
