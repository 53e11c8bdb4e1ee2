/*
 * Implements the inventory view model interface with bare auto-properties; both getter-only
 * collections stay null and the settable values keep their defaults.
 */
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Wpf.ViewModels.Interfaces;
using System.Collections.ObjectModel;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    internal class InventoryViewModelDesigner : IInventoryViewModel
    {
        public ObservableCollection<InventoryReportData> DataCollection { get; }
        public InventorySettings Settings { get; set; }
        public ObservableHashSet<Epc> UniqueTagEpcs { get; }
        public double TagRate { get; set; }
    }
}
