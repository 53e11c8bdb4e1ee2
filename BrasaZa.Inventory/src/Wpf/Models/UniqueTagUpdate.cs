/*
 * A mutable pair giving the unique tag count at an elapsed time.
 */
using System;

namespace BrasaZa.Inventory.Wpf.Models
{
    public class UniqueTagUpdate
    {
        public TimeSpan ElapsedTime { get; set; }
        public int UniqueTagCount { get; set; }
    }
}
