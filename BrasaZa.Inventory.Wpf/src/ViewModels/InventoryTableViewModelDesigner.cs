/*
 * Implements the table view model interface with settable properties only, so a bound view can be
 * shown without events or services.
 */
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Inventory.Wpf.Models.Interfaces;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryTableViewModelDesigner : IInventoryTableViewModel
    {
        public InventoryTableViewModelDesigner()
        {

        }

        public ITagTableSummary TagTableSummary { get; set; }

        public InventorySettings Settings { get; set; }
    }
}
