namespace BrasaZa.Infrastructure
{
    using System.Collections.Generic;

    public static class BrasaZaCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, so an observable collection reports each addition.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
