namespace BrasaZa.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class UniqueString
    {
        /// <summary>
        /// Returns the name when no item of the list carries it; otherwise the name with the
        /// separator and the lowest number from 1 up that no item carries.
        /// </summary>
        public static string Uniquify<T>(this string name, IEnumerable<T> existing, Func<T, string> nameOf, string separator = "_")
        {
            var taken = new HashSet<string>(existing.Select(nameOf));
            var unique = name;
            for (var i = 1; taken.Contains(unique); i++)
            {
                unique = name + separator + i;
            }
            return unique;
        }
    }
}
