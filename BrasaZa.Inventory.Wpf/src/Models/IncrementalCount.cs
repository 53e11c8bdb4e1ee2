/*
 * Counts distinct EPCs. IncrementCount adds the EPC to a private set and raises the bindable Count
 * only when the set did not already hold it, so repeated reads of one tag count once.
 */
using BrasaZa.Infrastructure;
using Prism.Mvvm;
using System.Collections.Generic;

namespace BrasaZa.Inventory.Wpf.Models
{
    public class IncrementalCount : BindableBase
    {
        private readonly HashSet<Epc> _hashSet = new HashSet<Epc>();

        private int _count;
        public void IncrementCount(Epc epc)
        {
            if (_hashSet.Add(epc))
                Count++;
        }

        /// <summary>
        /// Virtual so subclasses can add notifications; the setter skips unchanged values, so no
        /// redundant change event is raised.
        /// </summary>
        public virtual int Count
        {
            get { return _count; }
            protected set
            {
                if (_count == value)
                    return;
                _count = value;
                RaisePropertyChanged();
            }
        }

        public override string ToString()
        {
            return Count.ToString();
        }
    }
}
