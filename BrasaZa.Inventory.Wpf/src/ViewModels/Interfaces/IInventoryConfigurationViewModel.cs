using System.Collections.Generic;
using Prism.Commands;

namespace BrasaZa.Inventory.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Defines the members of the inventory configuration view model.
    /// </summary>
    public interface IInventoryConfigurationViewModel
    {
        /// <summary>
        /// Gets or sets the power list.
        /// </summary>
        List<double> PowerList { get; set; }

        /// <summary>
        /// Gets or sets the power step list.
        /// </summary>
        List<double> PowerStepList { get; set; }

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        DelegateCommand SaveCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the inventory settings.
        /// </summary>
        InventorySettings Settings { get; set; }
    }
}
