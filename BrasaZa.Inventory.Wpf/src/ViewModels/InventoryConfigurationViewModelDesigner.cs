/*
 * Implements the configuration view model interface with plain auto-properties and no behavior, so
 * a view bound to that interface can be shown without navigation, settings or reader services.
 */
using System.Collections.Generic;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using Prism.Commands;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryConfigurationViewModelDesigner : IInventoryConfigurationViewModel
    {
        public DelegateCommand SaveCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public InventorySettings Settings { get; set; }
        public List<double> PowerList { get; set; }
        public List<double> PowerStepList { get; set; }
    }
}
