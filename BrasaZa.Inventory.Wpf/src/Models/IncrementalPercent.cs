/*
 * A distinct-EPC counter that also reports its count as a fraction of a total fixed at
 * construction.
 */
namespace BrasaZa.Inventory.Wpf.Models
{
    public class IncrementalPercent : IncrementalCount
    {
        private readonly int _expectedTotal;

        public IncrementalPercent(int expectedTotal)
        {
            _expectedTotal = expectedTotal;
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
            protected set
            {
                base.Count = value;
                // Percentage is derived from Count, so its change is announced on every set of
                // Count.
                RaisePropertyChanged("Percentage");
            }
        }

        /// <summary>
        /// This is a fraction, not a percent: 3 of 4 gives 0.75, which P1 formats as 75.0%. An
        /// expected total of zero yields 0 instead of dividing by zero.
        /// </summary>
        public double Percentage => _expectedTotal == 0 ? 0.0 : (double)Count / _expectedTotal;

        public override string ToString()
        {
            return $"{base.ToString()} ({Percentage:P1})";
        }
    }
}
