using BrasaZa.Inventory.Wpf.Models.Interfaces;

namespace BrasaZa.Inventory.Wpf.ViewModels.Interfaces
{ 
    /// <summary>
    /// Defines the properties for the inventory table view model.
    /// </summary>
    public interface IInventoryTableViewModel
    {
        /// <summary>
        /// Gets or sets the tag table summary.
        /// </summary>
        /// <value>The tag table summary.</value>
        ITagTableSummary TagTableSummary { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        InventorySettings Settings { get; set; }
    }
}
